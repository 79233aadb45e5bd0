/*
 * Fixes the grammar of the desktop OnError directive and of WaitProcess. OnError needs Continue or
 * Terminate, optionally followed by AlertUser; AlertUser alone, an unknown word or no argument are
 * errors. Other tests check that a comment may come before the directive, and that OnError,
 * WaitProcess and Wait can follow one another on separate lines.
 */
using NUnit.Framework;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    [TestFixture(Category = "DSL Desktop")]
    public class DirectiveTests
    {
        [Test]
        public void OnError_Continue()
        {
            CompilerTestHelper.ShouldCompile("OnError Continue");
        }

        [Test]
        public void OnError_Continue_AlertUser()
        {
            CompilerTestHelper.ShouldCompile("OnError Continue AlertUser");
        }

        [Test]
        public void OnError_Terminate()
        {
            CompilerTestHelper.ShouldCompile("OnError Terminate");
        }

        [Test]
        public void OnError_Terminate_AlertUser()
        {
            CompilerTestHelper.ShouldCompile("OnError Terminate AlertUser");
        }

        [Test]
        public void OnError_AlertUser()
        {
            // AlertUser only qualifies Continue or Terminate; with neither word before it, the
            // script must not compile.
            CompilerTestHelper.ShouldNotCompile("OnError AlertUser");
        }

        [Test]
        public void OnError_Rubbish()
        {
            CompilerTestHelper.ShouldNotCompile("OnError rubbish");
        }

        [Test]
        public void OnError()
        {
            CompilerTestHelper.ShouldNotCompile("OnError");
        }

        [Test]
        public void OnError_Comment_First()
        {
            CompilerTestHelper.ShouldCompile(@"// A comment
OnError Terminate");
        }

        [Test]
        public void OnProcess_1()
        {
            // The verbatim C# string keeps the backslash as written, and each doubled quote
            // becomes one quote around the path in the script text.
            CompilerTestHelper.ShouldCompile(@"WaitProcess ""C:\abc.exe""");
        }

        [Test]
        public void OnProcess_2()
        {
            CompilerTestHelper.ShouldCompile(@"OnError Terminate AlertUser
WaitProcess ""C:\abc.exe""
Wait");
        }
    }
}
