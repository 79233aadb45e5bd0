using System;

namespace CalmeMex.IE.SsoBho
{
    /// <summary>
    /// Tag all BHO methods that should process background script response
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class BhoBackgroundHandlerAttribute : Attribute
    {
    }
}
