using CalmeMex.DomainSpecificLanguages.PluginScript;
using CalmeMex.Logging;
using mshtml;
using System.Collections.Generic;
using System.Reflection;

namespace CalmeMex.IE.SsoBho
{
  public class PluginDslJavascriptBookmarkScript
  {
    private static ProtectedModeLogger log = ProtectedModeLogger.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.FullName);

    private readonly PluginDslJavascriptBridge _dslBridge;

    /// <summary>
    ///   Does the _dslBridge have compilation errors
    /// </summary>
    public bool HasCompilationErrors { get { return _dslBridge.HasCompilationErorrs; } }

    public List<string> CompilationErrors { get { return _dslBridge.CompilationErrors; } }

    /// <summary>
    ///   The MSHTML Document can be assigned after construction.
    /// </summary>
    public HTMLDocument Document { get; set; }

    /// <summary>
    /// Holds the script text
    /// </summary>
    public string ScriptText { get { return _dslBridge.ScriptText; } set { _dslBridge.ScriptText = value; } }

    /// <summary>
    /// URL for the script
    /// </summary>
    public string TargetUrl { get { return _dslBridge.TargetUrl; } set { _dslBridge.TargetUrl = value; } }

    /// <summary>
    /// Used when finding a bookmark by URL
    /// </summary>
    public bool ExactMatchOnly { get; set; }
    public PluginDslJavascriptBookmarkScript()
    {
      _dslBridge = new PluginDslJavascriptBridge
        {
          CompileWithIESandboxNameSpacing = true
        };
    }
    /// <summary>
    /// Copy constructor expects a fully populated and if needs be compiled source
    /// </summary>
    /// <param name="copyFrom">A source to copy from</param>
    public PluginDslJavascriptBookmarkScript(PluginDslJavascriptBookmarkScript copyFrom) : this()
    {
      Document = copyFrom.Document;
      ScriptText = copyFrom.ScriptText;
      TargetUrl = copyFrom.TargetUrl;
      ExactMatchOnly = copyFrom.ExactMatchOnly;
    }
    public bool CompileScript()
    {
      return _dslBridge.CompileScript();
    }

    public string GetCompiledScript()
    {
      return _dslBridge.CompiledJavascript;
    }
  }
}
