/*
 * NUnit tests list argument forms that the SendText command must accept. Each test passes one
 * script string to CompilerTestHelper.ShouldCompile, and no test here expects a failure. Arguments
 * are whitespace-separated sequences that mix quoted text with modifier chords such as ALT+r.
 * CTRL, SHIFT and ALT can be stacked, and the key can be a letter, a symbol or a named key. Cases
 * run from single chords through long mixed sequences to a two-statement script.
 */
using NUnit.Framework;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    [TestFixture(Category = "DSL Desktop")]
    public class SendTextCommandTests
    {
        [Test]
        public void TextStatement_ALT_SingleChar()
        {
            CompilerTestHelper.ShouldCompile("SendText(ALT+r);");
        }

        [Test]
        public void TextStatement_ALT_Complex()
        {
            CompilerTestHelper.ShouldCompile("SendText(ALT+r \"Hello\");");
        }

        [Test]
        public void TextStatement_Many_Combinations_ALTs()
        {
            // Two chords in a row need only a space between them.
            CompilerTestHelper.ShouldCompile("SendText(ALT+r ALT+x);");
        }
        
        [Test]
        public void TextStatement_Many_Combinations_Text_1()
        {
            CompilerTestHelper.ShouldCompile("SendText(ALT+r ALT+x \"Hello\");");
        }

        [Test]
        public void TextStatement_Many_Combinations_Text_2()
        {
            CompilerTestHelper.ShouldCompile("SendText(ALT+r ALT+x \"Hello\" CTRL+x);");
        }

        [Test]
        public void TextStatement_Many_Combinations_Text_3()
        {
            // Different modifiers can follow one another in one sequence, with text between
            // chords.
            CompilerTestHelper.ShouldCompile("SendText(SHIFT+r ALT+x \"Hello\" CTRL+x ALT+n);");
        }

        [Test]
        public void TextStatement_Many_Combinations_Text_4()
        {
            CompilerTestHelper.ShouldCompile("SendText(SHIFT+r ALT+x \"Hello\" CTRL+x \"You\" ALT+n);");
        }

        [Test]
        public void TextStatement_Many_Combinations_Text_5()
        {
            // Text can also lead the sequence, so chords and text may come in any order.
            CompilerTestHelper.ShouldCompile("SendText(\"Text First\" SHIFT+r ALT+x \"Hello\" CTRL+x \"You\" ALT+n);");
        }

        [Test]
        public void TextStatement_Two_Lines_1()
        {
            // A second statement after a CRLF must also be accepted once the first statement ends
            // with its semicolon.
            CompilerTestHelper.ShouldCompile("SendText(\"Hi\");\r\nSendText(ALT+a ALT+b \"hi\");");
        }

        [Test]
        public void TextStatement_ALT_Percent()
        {
            // The key after the plus sign need not be a letter; symbols such as % and # are
            // accepted.
            CompilerTestHelper.ShouldCompile("SendText(ALT+%);");
        }

        [Test]
        public void TextStatement_ALT_Hash()
        {
            CompilerTestHelper.ShouldCompile("SendText(ALT+#);");
        }

        [Test]
        public void TextStatement_ALT_NonAlpha_Text_Post()
        {
            CompilerTestHelper.ShouldCompile("SendText(ALT+% \"Hello\");");
        }

        [Test]
        public void TextStatement_ALT_NonAlpha_Text_Pre()
        {
            CompilerTestHelper.ShouldCompile("SendText(\"Hi\" ALT+%);");
        }

        [Test]
        public void TextStatement_ALT_NonAlpha_Text_Pre_Post()
        {
            CompilerTestHelper.ShouldCompile("SendText(\"Hi\" ALT+% \"Hello\");");
        }

        [Test]
        public void TextStatement_ALT_Escaped_Plus()
        {
            // The key here is itself '+', written right after the plus that joins it to ALT.
            CompilerTestHelper.ShouldCompile("SendText(ALT++);");
        }

        [Test]
        public void TextStatement_CTRL()
        {
            CompilerTestHelper.ShouldCompile("SendText(CTRL+r);");
        }

        [Test]
        public void TextStatement_SHIFT()
        {
            CompilerTestHelper.ShouldCompile("SendText(SHIFT+r);");
        }

        [Test]
        public void TextStatement_No_Modifiers()
        {
            CompilerTestHelper.ShouldCompile("SendText(\"A string to be sent\");");
        }

        [Test]
        public void TextStatement_CTRL_ALT_m()
        {
            // Modifiers chain with more plus signs before the final key.
            CompilerTestHelper.ShouldCompile("SendText(CTRL+ALT+m);");
        }

        [Test]
        public void TextStatement_CTRL_ALT_Percent()
        {
            CompilerTestHelper.ShouldCompile("SendText(CTRL+ALT+%);");
        }

        [Test]
        public void TextStatement_CTRL_SHIFT_ALT_m()
        {
            CompilerTestHelper.ShouldCompile("SendText(CTRL+SHIFT+ALT+m);");
        }

        [Test]
        public void TextStatement_CTRL_SHIFT_ALT_m_Text()
        {
            CompilerTestHelper.ShouldCompile("SendText(CTRL+SHIFT+ALT+m \"Hello\");");
        }

        [Test]
        public void TextStatement_CTRL_SHIFT_ALT_Escape()
        {
            // A named key, ESCAPE, takes the key position instead of a single character.
            CompilerTestHelper.ShouldCompile("SendText(CTRL+SHIFT+ALT+ESCAPE);");
        }
    }
}
