using System;
using System.IO;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// Before any test touches the registry: Mono's file registry of HKLM and HKCR goes to a folder of this run (MONO_REGISTRY_PATH)
    /// </summary>
    [SetUpFixture]
    public class RegistryFolder
    {
        public static string Path { get; private set; }

        [OneTimeSetUp]
        public void MoveTheRegistry()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CalmeMex.IE.SsoBho.Tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path);
        }

        [OneTimeTearDown]
        public void RemoveIt()
        {
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
