using System;

namespace CalmeMex.Model.Common.Generation
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property)]
    /// <summary>
    /// Ignores the object for Generation
    /// </summary>
    public class IgnoreGenerationAttribute : Attribute
    {

    }
}
