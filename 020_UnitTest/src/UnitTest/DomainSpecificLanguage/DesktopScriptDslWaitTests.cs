/*
 * Tests the desktop Wait statement. It compiles with no argument or with an integer literal, but a
 * quoted string or an identifier as the argument must cause compilation errors.
 */
using NUnit.Framework;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    [TestFixture(Category = "DSL Desktop")]
    public class WaitTests
    {
        [Test]
        public void Wait_No_Params()
        {
            CompilerTestHelper.ShouldCompile("Wait");
        }

        [Test]
        public void Wait_Integer_Param()
        {
            CompilerTestHelper.ShouldCompile("Wait 123");
        }

        [Test]
        public void Wait_Text_Param()
        {
            CompilerTestHelper.ShouldNotCompile("Wait \"No!\"");
        }

        [Test]
        public void Wait_Variable_Param()
        {
            CompilerTestHelper.ShouldNotCompile("Wait anIdentifier");
        }
    }
}
