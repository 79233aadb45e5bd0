using System;
using System.IO;

namespace CalmeMex.Tests.Shared
{
    /// <summary>
    /// A temporary folder as the AppDomain's DataDirectory, where the SQLite stand-in's connection factory (`|DataDirectory|` in the test
    /// project's App.config) makes each context's database; disposed, the DataDirectory before it is back and the folder is deleted
    /// </summary>
    internal sealed class DatabaseFolder : IDisposable
    {
        private readonly object _before = AppDomain.CurrentDomain.GetData("DataDirectory");

        public DatabaseFolder()
        {
            Directory.CreateDirectory(Path);
            AppDomain.CurrentDomain.SetData("DataDirectory", Path);
        }

        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "calmemex-db-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", _before);
            Directory.Delete(Path, true);
        }
    }
}
