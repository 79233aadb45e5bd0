using System;

namespace CalmeMex.Model.Common.Generation
{
    [AttributeUsage(AttributeTargets.Class)]
    /// <summary>
    /// Ignores the object for Lookup Definitions
    /// </summary>
    public class IgnoreLookupDefinition : System.Attribute
    {

    }
}
