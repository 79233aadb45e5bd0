/*
 * Covers compiler behaviour not tied to one statement: rejecting unrecognised text, escaped quotes
 * inside strings, and single-line and block comments between statements.
 */
using NUnit.Framework;
using CalmeMex.DomainSpecificLanguages.DesktopScript;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    [TestFixture(Category = "DSL Desktop")]
    public class GeneralTests
    {
        [Test]
        public void CompilerError_Desktop_DSL_Compile()
        {
            const string script = @"Just plain rubbish";
            var bridge = new DesktopDslBridge { ScriptText = script };
            bridge.CompileScript();
            // Builds the bridge directly instead of using the helper, with its own message for the
            // case where rubbish is accepted.
            Assert.IsTrue(bridge.HasCompilationErorrs, "Invalid script does not have any compilation errors");
        }

        [Test]
        public void Handle_Escaped_Quote_in_Strings()
        {
            // In C# this becomes the script text SendKeys "Text with "" quote", so the script
            // language must read a doubled quote inside a string literal as an escaped quote.
            CompilerTestHelper.ShouldCompile(@"SendKeys ""Text with """" quote""");
        }

        [Test]
        public void Comments()
        {
            CompilerTestHelper.ShouldCompile(@"// A comment
LogInfo ""Info"";
/* Another comment 
 over many lines */
LogError ""Ouch""");
        }

        [Test]
        public void ScratchTest()
        {
            // The test expects the whole script to compile without errors, including the line
            // Wibble between the two log statements.
            CompilerTestHelper.ShouldCompile(@"// A comment
LogInfo ""Next line is an error"";
Wibble
LogError ""Ouch""");
        }
    }
}
