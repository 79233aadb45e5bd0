/*
 * Tests the desktop WhenWindow block: a quoted window title, an optional integer timeout, then a
 * body of statements in braces. The body may hold block or line comments, AlertInfo and SendKeys,
 * and the opening brace may sit on the next line.
 */
using NUnit.Framework;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    [TestFixture(Category = "DSL Desktop")]
    public class WhenWindowAndControlTests
    {
        [Test]
        public void WhenWindow_Comment_Body_Block()
        {
            // A block comment may share a line with a statement inside the body.
            CompilerTestHelper.ShouldCompile(
                @"WhenWindow ""About"" {
  /* Some code here */  AlertInfo ""Need code here""
}");
        }

        [Test]
        public void WhenWindow_Comment_Body()
        {
            CompilerTestHelper.ShouldCompile(
                @"WhenWindow ""About"" {
  // Some code here
  AlertInfo ""Need code here""
}");
        }
        
        [Test]
        public void WhenWindow_Timeout_Valid()
        {
            // The integer after the title is taken as the timeout and comes before the opening
            // brace.
            CompilerTestHelper.ShouldCompile(
                @"WhenWindow ""About"" 1000 {
  // Some code here
  AlertInfo ""Need code here""
}");
        }

        [Test]
        public void WhenWindow_Timeout_Float_Invalid()
        {
            // The timeout must be an integer; 1000.3 has a fractional part and is rejected.
            CompilerTestHelper.ShouldNotCompile(
                @"WhenWindow ""About"" 1000.3 {
  // Some code here
}");
        }

        [Test]
        public void WhenWindow_Timeout_String_Invalid()
        {
            // A quoted "1000" is a string, not a number, so it is rejected as a timeout.
            CompilerTestHelper.ShouldNotCompile(
                @"WhenWindow ""About"" ""1000"" {
  // Some code here
}");
        }

        [Test]
        public void WhenWindow_SendKeys_Body()
        {
            CompilerTestHelper.ShouldCompile(
                @"WhenWindow ""About""
{
  SendKeys ""Hello""
}");
        }

        [Test]
        public void WhenWindow_SendKeys_Comment_Body()
        {
            CompilerTestHelper.ShouldCompile(
                @"WhenWindow ""About"" {
  // A comment
  SendKeys ""Hello""
}");
        }
    }
}
