/*
 * Establishes what the desktop SendKeys statement accepts. That covers quoted text; named keys
 * such as TAB, DEL and ESCAPE; and the modifiers ALT, CTRL and SHIFT, alone or joined to a key
 * with plus signs. Any mix of these may follow, separated by spaces. Each test only checks that
 * the script compiles without errors, so these tests fix the grammar, not the keystrokes sent.
 */
using NUnit.Framework;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    [TestFixture(Category = "DSL Desktop")]
    public class SendKeysCommandTests
    {
        [Test]
        public void SendKeysStatement_Modifier_Key_NoCharacter()
        {
            // A modifier may stand alone, with no key joined to it.
            CompilerTestHelper.ShouldCompile("SendKeys ALT");
        }

        [Test]
        public void SendKeysStatement_Tab_Key_NoCharacter()
        {
            CompilerTestHelper.ShouldCompile("SendKeys TAB");
        }

        [Test]
        public void SendKeysStatement_Tab_Key_InString()
        {
            // Quoted text and named keys may alternate in one statement, here text, then TAB, then
            // more text.
            CompilerTestHelper.ShouldCompile("SendKeys \"Hi\" TAB \"There\"");
        }

        [Test]
        public void SendKeysStatement_Modifier_Key_Many()
        {
            // Several bare modifiers in a row are accepted as separate items.
            CompilerTestHelper.ShouldCompile("SendKeys ALT CTRL SHIFT");
        }

        [Test]
        public void SendKeysStatement_Modifier_Key_NoCharacter_String()
        {
            CompilerTestHelper.ShouldCompile("SendKeys ALT \"hi\"");
        }

        [Test]
        public void SendKeysStatement_Modifier_Key_ModifiedSubsequent()
        {
            // A bare modifier may be followed by a combined item such as CTRL+x in the same
            // statement.
            CompilerTestHelper.ShouldCompile("SendKeys ALT CTRL+x");
        }

        [Test]
        public void SendKeysStatement_Escaped_DoubleQuote()
        {
            // Each doubled quote inside the literal stands for one quote character within the
            // text.
            CompilerTestHelper.ShouldCompile("SendKeys \"Literal \"\"quotes\"\" here\"");
        }

        // SendKeys ALT+r

        [Test]
        public void SendKeysStatement_ALT_SingleChar()
        {
            // A modifier joined by a plus sign to one lower-case letter forms a single combination
            // item.
            CompilerTestHelper.ShouldCompile("SendKeys ALT+r");
        }

        // SendKeys ALT+r "Hello"
        [Test]
        public void SendKeysStatement_ALT_Complex()
        {
            CompilerTestHelper.ShouldCompile("SendKeys ALT+r \"Hello\"");
        }

        //SendKeys ALT+r ALT+x
        [Test]
        public void SendKeysStatement_Many_Combinations_ALTs()
        {
            // Combination items may repeat, separated only by spaces.
            CompilerTestHelper.ShouldCompile("SendKeys ALT+r ALT+x");
        }

        // SendKeys ALT+r ALT+x "Hello"
        [Test]
        public void SendKeysStatement_Many_Combinations_Text_1()
        {
            CompilerTestHelper.ShouldCompile("SendKeys ALT+r ALT+x \"Hello\"");
        }

        // SendKeys ALT+r ALT+x "Hello" CTRL+x
        [Test]
        public void SendKeysStatement_Many_Combinations_Text_2()
        {
            // Combinations may come after text as well as before it.
            CompilerTestHelper.ShouldCompile("SendKeys ALT+r ALT+x \"Hello\" CTRL+x");
        }

        // SendKeys SHIFT+r ALT+x "Hello" CTRL+x ALT+n
        [Test]
        public void SendKeysStatement_Many_Combinations_Text_3()
        {
            CompilerTestHelper.ShouldCompile("SendKeys SHIFT+r ALT+x \"Hello\" CTRL+x ALT+n");
        }

        // SendKeys SHIFT+r ALT+x "Hello" CTRL+x "You" ALT+n
        [Test]
        public void SendKeysStatement_Many_Combinations_Text_4()
        {
            CompilerTestHelper.ShouldCompile("SendKeys SHIFT+r ALT+x \"Hello\" CTRL+x \"You\" ALT+n");
        }

        // SendKeys "Text First" SHIFT+r ALT+x "Hello" CTRL+x "You" ALT+n
        [Test]
        public void SendKeysStatement_Many_Combinations_Text_5()
        {
            // Text may open the statement and then alternate with combinations several times.
            CompilerTestHelper.ShouldCompile("SendKeys \"Text First\" SHIFT+r ALT+x \"Hello\" CTRL+x \"You\" ALT+n");
        }

        // SendKeys"Hi"
        // SendKeys ALT+a ALT+b "hi"
        [Test]
        public void SendKeysStatement_Two_Lines_1()
        {
            // Two statements separated by CRLF. The first has no space between SendKeys and its
            // string, and the second has none between SendKeys and ALT+a; the test expects both to
            // compile.
            CompilerTestHelper.ShouldCompile("SendKeys\"Hi\"\r\nSendKeysALT+a ALT+b \"hi\"");
        }

        [Test]
        public void SendKeysStatement_ALT_Percent()
        {
            // A non-letter character such as % may follow the plus sign in place of a letter.
            CompilerTestHelper.ShouldCompile("SendKeys ALT+%");
        }

        [Test]
        public void SendKeysStatement_ALT_Hash()
        {
            CompilerTestHelper.ShouldCompile("SendKeys ALT+#");
        }

        [Test]
        public void SendKeysStatement_ALT_NonAlpha_Text_Post()
        {
            // A combination with a non-letter key may be followed by quoted text.
            CompilerTestHelper.ShouldCompile("SendKeys ALT+% \"Hello\"");
        }

        [Test]
        public void SendKeysStatement_ALT_NonAlpha_Text_Pre()
        {
            CompilerTestHelper.ShouldCompile("SendKeys \"Hi\" ALT+%");
        }

        [Test]
        public void SendKeysStatement_ALT_NonAlpha_Text_Pre_Post()
        {
            CompilerTestHelper.ShouldCompile("SendKeys \"Hi\" ALT+% \"Hello\"");
        }

        [Test]
        public void SendKeysStatement_ALT_Escaped_Plus()
        {
            // The test expects ALT followed by two plus signs to compile.
            CompilerTestHelper.ShouldCompile("SendKeys ALT++");
        }

        [Test]
        public void SendKeysStatement_CTRL()
        {
            CompilerTestHelper.ShouldCompile("SendKeys CTRL+r");
        }

        [Test]
        public void SendKeysStatement_SHIFT()
        {
            CompilerTestHelper.ShouldCompile("SendKeys SHIFT+r");
        }

        [Test]
        public void SendKeysStatement_No_Modifiers()
        {
            CompilerTestHelper.ShouldCompile("SendKeys \"A string to be sent\"");
        }

        [Test]
        public void SendKeysStatement_CTRL_ALT_m()
        {
            // Modifiers chain with plus signs, here CTRL and ALT together before the key m.
            CompilerTestHelper.ShouldCompile("SendKeys CTRL+ALT+m");
        }

        [Test]
        public void SendKeysStatement_CTRL_ALT_Percent()
        {
            CompilerTestHelper.ShouldCompile("SendKeys CTRL+ALT+%");
        }

        [Test]
        public void SendKeysStatement_CTRL_SHIFT_ALT_m()
        {
            // All three modifiers may chain before one key, in the order CTRL, SHIFT, ALT.
            CompilerTestHelper.ShouldCompile("SendKeys CTRL+SHIFT+ALT+m");
        }

        [Test]
        public void SendKeysStatement_CTRL_SHIFT_ALT_m_Text()
        {
            // A chained combination may be followed by quoted text.
            CompilerTestHelper.ShouldCompile("SendKeys CTRL+SHIFT+ALT+m \"Hello\"");
        }

        [Test]
        public void SendKeysStatement_ALT_DEL()
        {
            // The key after a modifier may be a named key such as DEL rather than a single
            // character.
            CompilerTestHelper.ShouldCompile("SendKeys ALT+DEL");
        }

        [Test]
        public void SendKeysStatement_CTRL_SHIFT_ALT_Escape()
        {
            // A named key also works at the end of a chain of three modifiers.
            CompilerTestHelper.ShouldCompile("SendKeys CTRL+SHIFT+ALT+ESCAPE");
        }
    }
}
