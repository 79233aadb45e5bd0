namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    /// <summary>
    /// A named system parameter, its value as text and the name of its type
    /// </summary>
    public class SystemConfig
    {
        /// <summary>
        /// The key EF needs (SystemConfigMap names none)
        /// </summary>
        public int SystemConfigId { get; set; }

        public string ParameterName { get; set; }

        public string ParameterType { get; set; }

        public string ParameterValue { get; set; }
    }
}
