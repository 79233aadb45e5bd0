/*
 * Checks which forms of the desktop script's LogInfo, LogError and AlertInfo statements the
 * compiler accepts. Each test passes one line of script to the shared helper, which compiles it
 * and asserts whether errors were reported. The accepted forms take a quoted string literal; a
 * bare identifier or empty parentheses must be rejected.
 */
using NUnit.Framework;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    [TestFixture(Category = "DSL Desktop")]
    public class AlertAndLogTests
    {
        [Test]
        public void LogInfo_Literal()
        {
            CompilerTestHelper.ShouldCompile("LogInfo \"Message\"");
        }

        [Test]
        public void LogInfo_Identifier_Fails()
        {
            CompilerTestHelper.ShouldNotCompile("LogInfo identifier ");
        }

        [Test]
        public void LogInfo_NoParam_Fails()
        {
            CompilerTestHelper.ShouldNotCompile("LogInfo()");
        }

        [Test]
        public void LogError_Literal()
        {
            CompilerTestHelper.ShouldCompile("LogError \"Message\"");
        }

        [Test]
        public void LogError_Identifier_Fails()
        {
            CompilerTestHelper.ShouldNotCompile("LogError identifier");
        }

        [Test]
        public void LogError_NoParam_Fails()
        {
            CompilerTestHelper.ShouldNotCompile("LogError()");
        }

        [Test]
        public void Alert_Message_Only()
        {
            CompilerTestHelper.ShouldCompile("AlertInfo \"Message\"");
        }

        [Test]
        public void Alert_Message_And_Caption()
        {
            // AlertInfo accepts a second string after the message, separated by a comma, as well
            // as the message alone.
            CompilerTestHelper.ShouldCompile("AlertInfo \"Message\", \"Caption\"");
        }
    }
}
