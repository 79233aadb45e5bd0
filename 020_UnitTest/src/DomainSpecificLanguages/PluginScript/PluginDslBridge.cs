/*
 * Lets plugin script execution hand element lookups, value setting, clicks, attribute reads,
 * logging and alerts to whatever host code subscribes to this bridge's events. Each Fire method
 * checks its event for subscribers and invokes it, so an unhooked action yields null, false or
 * nothing instead of throwing. The constructor binds a PluginDslExecutionContext to this bridge,
 * and that context passes the bridge on to the script visitor when it runs, so handlers and
 * TargetUrl should be set before a script runs.
 */
namespace CalmeMex.DomainSpecificLanguages.PluginScript
{
    /// <summary>
    /// The DslBridgeBase base class is a generic bridge mechanism 
    /// whereby domain-specific languages can delegate specific 
    /// actions without having to recompile the method call stack.
    /// So for the plugin DSL there are certain core actions that
    /// can delegate back to the SSO plugin. Below defines action
    /// delegates to do the actions without having to recompile 
    /// the method call stack.
    /// </summary>
    public class PluginDslBridge : DslBridgeBase
    {
        /// <summary>
        /// Read through PluginDslExecutionContext.ActiveUrl and copied into runtime error details,
        /// so error reports show the URL being processed.
        /// </summary>
        public string TargetUrl { get; set; }

        #region "Action Delegates"
        /// <summary>
        /// Shared signature for the name, class and tag lookups, where index picks among several
        /// matches; the returned element is an opaque object that can be passed back later to
        /// OnSetValue, OnSetText or OnDoClick.
        /// </summary>
        public delegate object OnIndexedFindElementFunc(string locator, int index);
        public event OnIndexedFindElementFunc OnFindElementByName;
        public event OnIndexedFindElementFunc OnFindElementByClass;
        public event OnIndexedFindElementFunc OnFindElementByTag;

        /// <summary>
        /// Type lookups take a tag plus a type name and value pair to match, along with the same
        /// index.
        /// </summary>
        public delegate object OnIndexedFindElementValueFunc(string tagName, 
                                                             string typeName, 
                                                             string typeValue, 
                                                             int index);
        public event OnIndexedFindElementValueFunc OnFindElementByType;

        public delegate object OnFindElementFunc(string locator);
        public event OnFindElementFunc OnFindElementById;

        /// <summary>
        /// Handlers report success as a bool, and the Fire methods turn a missing handler into
        /// false.
        /// </summary>
        public delegate bool OnSetValueFunc(object elementObj, string elementValue);
        public event OnSetValueFunc OnSetValue;
        public event OnSetValueFunc OnSetText;

        public delegate void OnLogAction(string message);
        public event OnLogAction OnLogInfo;
        public event OnLogAction OnLogError;

        public delegate void OnAlertAction(string message, string caption);
        public event OnAlertAction OnAlert;

        public delegate bool OnElementAction(object elementObj);
        public event OnElementAction OnDoClick;

        public delegate string OnGetAttributeValueFunc(string attributeName);
        public event OnGetAttributeValueFunc OnGetAttributeValue;
        #endregion

        #region "Delegate firing methods"
        /// <summary>
        /// When several handlers are attached to an event that returns a value, C# multicast
        /// delegates give back only the last handler's result; null here means either no subscriber
        /// or a handler that returned null.
        /// </summary>
        public object FireOnFindElementByName(string locator, int index)
        {
            if (OnFindElementByName == null)
            {
                return null;
            }
            return OnFindElementByName(locator, index);
        }

        public object FireOnFindElementByClass(string locator, int index)
        {
            if (OnFindElementByClass == null)
            {
                return null;
            }
            return OnFindElementByClass(locator, index);
        }

        public object FireOnFindElementByTag(string locator, int index)
        {
            if (OnFindElementByTag == null)
            {
                return null;
            }
            return OnFindElementByTag(locator, index);
        }

        public object FireOnFindElementByType(string tagName, 
                                              string typeName, 
                                              string typeValue, 
                                              int index)
        {
            if (OnFindElementByType == null)
            {
                return null;
            }
            return OnFindElementByType(tagName, typeName, typeValue, index);
        }

        public object FireOnFindElementById(string locator)
        {
            if (OnFindElementById == null)
            {
                return null;
            }
            return OnFindElementById(locator);
        }

        public bool FireOnSetValue(object elementObj, string elementValue)
        {
            if (OnSetValue == null)
            {
                return false;
            }
            return OnSetValue(elementObj, elementValue);
        }

        public bool FireOnSetText(object elementObj, string elementValue)
        {
            if (OnSetText == null)
            {
                return false;
            }
            return OnSetText(elementObj, elementValue);
        }

        /// <summary>
        /// Alerts and log messages return nothing, so with no subscriber the message is silently
        /// dropped.
        /// </summary>
        public void FireOnAlert(string message, string caption)
        {
            if (OnAlert != null)
            {
                OnAlert(message, caption);
            }
        }

        public void FireOnLogInfo(string message)
        {
            if (OnLogInfo != null)
            {
                OnLogInfo(message);
            }
        }

        public void FireOnLogError(string message)
        {
            if (OnLogError != null)
            {
                OnLogError(message);
            }
        }

        public bool FireOnDoClick(object elementObj)
        {
            if (OnDoClick == null)
            {
                return false;
            }
            return OnDoClick(elementObj);
        }

        /// <summary>
        /// Unlike the other element actions this takes no element object, so the handler alone
        /// decides which element's attribute is read.
        /// </summary>
        public string FireOnGetAttributeValue(string attributeName)
        {
            if (OnGetAttributeValue == null)
            {
                return null;
            }
            return OnGetAttributeValue(attributeName);
        }
        #endregion

        public PluginDslBridge()
        {
            // The context keeps a reference back to this bridge, and assigning it here gives each
            // new bridge its own context.
            ExecutionContext = new PluginDslExecutionContext(this);
        }
    }
}
