/*
 * Thrown to mark a stuck sync; the full-sync retry and fallback policies handle it.
 */
using System;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Exceptions
{
    public class SyncStuckException : Exception
    {
        public SyncStuckException(string message) : base(message) { }
    }
}
