/*
 * Compiles plugin scripts for tests. ShouldCompile uses PluginDslJavascriptBridge and returns
 * CompiledJavascript, while ShouldNotCompile uses PluginDslBridge and only checks that errors were
 * reported.
 */
using NUnit.Framework;
using CalmeMex.DomainSpecificLanguages.PluginScript;

namespace CalmeMex.DomainSpecificLanguages.Tests.PluginScript
{
    public static class CompilerTestHelper
    {
        public static string ShouldCompile(string script)
        {
            var bridge = new PluginDslJavascriptBridge {ScriptText = script};
            bridge.CompileScript();
            Assert.IsFalse(bridge.HasCompilationErorrs, bridge.AllCompilationErrors);
            // This is reached only after the no-errors assertion passes, so a failed compile ends
            // the test before any output is used.
            return bridge.CompiledJavascript;
        }

        public static void ShouldNotCompile(string script)
        {
            var bridge = new PluginDslBridge { ScriptText = script };
            bridge.CompileScript();
            Assert.IsTrue(bridge.HasCompilationErorrs, "Script should have compilation errors");
        }
    }
}
