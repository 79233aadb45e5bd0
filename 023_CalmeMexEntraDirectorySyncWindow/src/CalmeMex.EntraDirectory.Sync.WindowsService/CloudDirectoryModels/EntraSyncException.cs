using System;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.CloudDirectoryModels
{
    /// <summary>
    /// The Entra sync could not read what a query filter names from Entra
    /// </summary>
    public class EntraSyncException : Exception
    {
        public EntraSyncException(string message) : base(message) { }
    }
}
