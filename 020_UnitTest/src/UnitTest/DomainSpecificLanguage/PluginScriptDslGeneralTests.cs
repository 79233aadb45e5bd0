/*
 * Tests the plugin OnError directive. As in the desktop language, it needs Continue or Terminate
 * with an optional AlertUser, but here the statement must end with a semicolon.
 */
using NUnit.Framework;

namespace CalmeMex.DomainSpecificLanguages.Tests.PluginScript
{
    [TestFixture(Category = "DSL Plugin")]
    public class GeneralTests
    {
        [Test]
        public void OnError_Continue()
        {
            CompilerTestHelper.ShouldCompile("OnError Continue;");
        }

        [Test]
        public void OnError_Continue_AlertUser()
        {
            CompilerTestHelper.ShouldCompile("OnError Continue AlertUser;");
        }

        [Test]
        public void OnError_Terminate()
        {
            CompilerTestHelper.ShouldCompile("OnError Terminate;");
        }

        [Test]
        public void OnError_Terminate_AlertUser()
        {
            CompilerTestHelper.ShouldCompile("OnError Terminate AlertUser;");
        }

        [Test]
        public void OnError_Continue_No_Semi()
        {
            // Without the trailing semicolon, the directive that compiles in OnError_Continue is
            // rejected.
            CompilerTestHelper.ShouldNotCompile("OnError Continue");
        }

        [Test]
        public void OnError_AlertUser()
        {
            // AlertUser cannot stand in for the required Continue or Terminate, even with the
            // semicolon.
            CompilerTestHelper.ShouldNotCompile("OnError AlertUser;");
        }

        [Test]
        public void OnError_Rubbish()
        {
            CompilerTestHelper.ShouldNotCompile("OnError rubbish;");
        }

        [Test]
        public void OnError()
        {
            // OnError with no argument is rejected even though it is terminated.
            CompilerTestHelper.ShouldNotCompile("OnError;");
        }
    }
}
