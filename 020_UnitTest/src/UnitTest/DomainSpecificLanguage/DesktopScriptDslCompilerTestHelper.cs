/*
 * Compiles a desktop script through a new DesktopDslBridge on each call, so no state carries over
 * between tests. ScriptText is set before CompileScript, and the result is judged by
 * HasCompilationErorrs.
 */
using NUnit.Framework;
using CalmeMex.DomainSpecificLanguages.DesktopScript;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    public static class CompilerTestHelper
    {
        public static void ShouldCompile(string script)
        {
            var bridge = new DesktopDslBridge { ScriptText = script };
            bridge.CompileScript();
            // The assertion message is AllCompilationErrors, so a script that fails to compile
            // unexpectedly shows the compiler's own errors.
            Assert.IsFalse(bridge.HasCompilationErorrs, bridge.AllCompilationErrors);
        }

        public static void ShouldNotCompile(string script)
        {
            var bridge = new DesktopDslBridge { ScriptText = script };
            bridge.CompileScript();
            Assert.IsTrue(bridge.HasCompilationErorrs, "Script should have compilation errors");
        }
    }
}
