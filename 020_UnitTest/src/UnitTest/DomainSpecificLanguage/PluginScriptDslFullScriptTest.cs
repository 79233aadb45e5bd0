/*
 * Compiles a complete plugin script and checks that it produces JavaScript. The script uses When
 * condition, timeout Then … Else … EndWhen blocks, := assignments and calls terminated by
 * semicolons, so it exercises these forms together.
 */
using NUnit.Framework;
using CalmeMex.DomainSpecificLanguages.PluginScript;

namespace CalmeMex.DomainSpecificLanguages.Tests.PluginScript
{
    [TestFixture(Category = "DSL Plugin")]
    public class FullScriptTest
    {
        [Test]
        public void Full_Valid_Script_1()
        {
            const string script = @"When FindById(""login-signin""), 5000 Then
  username := FindById(""login-username"");
  SetValue(username, bmUsername);
  signinButton := FindById(""login-signin"");
  DoClick(signinButton);
Else 
  TerminateScript(); 
EndWhen;
When FindById(""login-passwd""), 5000 Then
  password := FindById(""login-passwd"");
  SetValue(password, bmPassword);
Else 
  TerminateScript(); 
EndWhen;
When FindById(""login-signin""), 5000 Then
  signinButton := FindById(""login-signin"");
  DoClick(signinButton);
Else 
  TerminateScript(); 
EndWhen;";
            // A null or empty result fails the test even when the compiler reported no errors.
            Assert.IsFalse(string.IsNullOrEmpty(CompilerTestHelper.ShouldCompile(script)), "No javascript returned from compilation");
        }
    }
}
