/*
 * Scores password strength by running an embedded zxcvbn script in one shared Jint engine.
 */
namespace CalmeMex.Data
{
    using System.IO;
    using System.Reflection;
    using System.Web;

    using Jint;

    public static class Zxcvbn
    {
        private const string ScriptResource = "Resources.zxcvbn.js";

        private static readonly Engine _engine = new Engine();

        /// <summary>
        /// Loads the resource named after the assembly, for example MyLib.Resources.zxcvbn.js for
        /// an assembly called MyLib, and runs it so zxcvbn is defined in the engine.
        /// </summary>
        static Zxcvbn()
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            string jsCode = null;

            using (Stream scriptStream = thisAssembly.GetManifestResourceStream(string.Format("{0}.{1}", thisAssembly.GetName().Name, ScriptResource)))
            {
                using (StreamReader scriptReader = new StreamReader(scriptStream))
                {
                    jsCode = scriptReader.ReadToEnd();
                }
            }

            _engine = new Engine().Execute(jsCode);
        }

        public static int GetScore(string password)
        {
            // JINT is not thread safe
            lock (_engine)
            {
                // The password is JavaScript-string encoded so quotes and backslashes stay inside
                // the single-quoted literal.
                dynamic result = _engine.Execute(string.Format("zxcvbn('{0}')", HttpUtility.JavaScriptStringEncode(password)))
                                        .GetCompletionValue()
                                        .ToObject();

                // Shifts the script's score up by one, so zxcvbn's 0 to 4 range becomes 1 to 5.
                return (int) result.score + 1;
            }
        }
    }
}
