using System.Collections.Generic;
using System.Text.RegularExpressions;
using NUnit.Framework;
using CalmeMex.DomainSpecificLanguages.PluginScript;

namespace CalmeMex.DomainSpecificLanguages.Tests.PluginScript
{
    [TestFixture(Category = "DSL Plugin")]
    public class PluginScriptBridgeTests
    {
        [Test]
        public void WhenThen_Compiles_To_Polling_Javascript()
        {
            var js = CompilerTestHelper.ShouldCompile(@"When FindById(""login""), 5000 Then
  user := FindById(""user"");
  SetValue(user, bmUsername);
  DoClick(user);
Else
  LogInfo(""timed out"");
  TerminateScript();
EndWhen;");

            var node = Regex.Match(js, @"var node(\d+) = document\.getElementById\(""login""\);").Groups[1].Value;
            Assert.IsNotEmpty(node, js);
            var then = js.IndexOf("if(node" + node + " != null){");
            var find = js.IndexOf("user = document.getElementById(\"user\");");
            var value = js.IndexOf("BookmarksManager.ScriptTargetBookmark.getValueAt(\"Username\");");
            var set = js.IndexOf("setNativeValue(user, value");
            var click = js.IndexOf("simulateClickEvent(user);");
            var timeout = js.IndexOf("if(clockCount" + node + " > 5000){\n");
            var log = js.IndexOf("timed out", timeout);
            var terminate = js.IndexOf("BookmarksManager.TerminateScript();\n}", log);
            var positions = new[] { then, find, value, set, click, timeout, log, terminate };
            Assert.That(positions, Is.All.GreaterThan(-1), js);
            Assert.That(positions, Is.Ordered, js);
            StringAssert.StartsWith("var user = null;", js);
        }

        [Test]
        public void SetValue_With_A_Literal_Compiles_The_Quoted_Literal()
        {
            var js = CompilerTestHelper.ShouldCompile(@"user := FindById(""user"");
SetValue(user, ""alice"");");

            StringAssert.IsMatch(@"var value\d+ = ""alice"";", js);
        }

        [Test]
        public void ExecuteScript_Raises_Events_In_Order()
        {
            var calls = new List<string>();
            var bridge = new PluginDslBridge
            {
                ScriptText = @"user := FindById(""user"");
SetValue(user, bmUsername);
LogInfo(""clicking"");
DoClick(user);"
            };
            bridge.OnFindElementById += id => { calls.Add("FindById " + id); return "element:" + id; };
            bridge.OnGetAttributeValue += name => { calls.Add("Get " + name); return "alice"; };
            bridge.OnSetValue += (element, value) => { calls.Add("SetValue " + element + " " + value); return true; };
            bridge.OnLogInfo += message => calls.Add("LogInfo " + message);
            bridge.OnDoClick += element => { calls.Add("DoClick " + element); return true; };

            Assert.IsTrue(bridge.ExecuteScript(), bridge.AllCompilationErrors);
            Assert.IsFalse(bridge.HasRuntimeError);
            CollectionAssert.AreEqual(new[]
            {
                "FindById user", "Get bmUsername", "SetValue element:user alice", "LogInfo clicking", "DoClick element:user"
            }, calls);
        }

        [Test]
        public void Syntax_Error_Reports_Line_And_Column()
        {
            var bridge = new PluginDslBridge { ScriptText = "OnError Continue;\nSetValue(user bmUsername);" };
            Assert.IsFalse(bridge.CompileScript());
            Assert.That(bridge.CompilationErrors, Has.Count.EqualTo(1));
            StringAssert.StartsWith("Line 2 : 14 ", bridge.CompilationErrors[0]);
        }
    }
}
