using System;

namespace CalmeMex.Model.Common.Generation
{
    /// <summary>
    /// Tells Code Generation to change a Property name 
    /// when generating classes
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property)]
    public class RenameGenerationAttribute : System.Attribute
    {
        /// <summary>
        /// New Name of the Object to use when generating
        /// </summary>
        public string Name { get; set; }

    }
}
