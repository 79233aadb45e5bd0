using System;
using Microsoft.Win32;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>What regasm's registration of the plug-in writes, in Mono's file registry (see <see cref="RegistryFolder"/>)</summary>
    [TestFixture]
    public class RegistrationTests
    {
        private const string PlugInClsid = "{8741521a-2759-4dac-a1cd-b586675e916a}";
        private const string ButtonClsid = "{f4cbfc08-2c4e-485c-83cd-ea8fabb43260}";

        [Test]
        public void RegisterBHOWritesThePlugInAndToolbarButtonKeys()
        {
            if (Type.GetType("Mono.Runtime") == null)
                Assert.Ignore("writes HKLM and HKCR: only in Mono's file registry");

            // regasm makes the class's CLSID key before it calls the registration functions
            Registry.ClassesRoot.CreateSubKey(@"CLSID\" + PlugInClsid).Close();

            SsoBho.RegisterBHO(typeof(SsoBho));

            using (var plugIn = Registry.LocalMachine.OpenSubKey(SsoBho.BHO_REGISTRY_KEY_NAME + @"\" + PlugInClsid))
            {
                Assert.That(plugIn, Is.Not.Null);
                Assert.That(plugIn.GetValue("NoExplorer"), Is.EqualTo(1));
            }

            using (var plugInClass = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + PlugInClsid))
                Assert.That(plugInClass.GetValue(string.Empty), Is.EqualTo("CalmeMex IE SSO Add-On"));

            using (var button = Registry.LocalMachine.OpenSubKey(CommandBarButton.RegistryKeyPath + @"\" + ButtonClsid))
            {
                Assert.That(button, Is.Not.Null);
                Assert.That(button.GetValue("ButtonText"), Is.EqualTo("CalmeMex"));
                Assert.That(button.GetValue("ClsidExtension"), Is.EqualTo(ButtonClsid));
                Assert.That(button.GetValue("CLSID"), Is.EqualTo("{1FBA04EE-3024-11d2-8F1F-0000F87ABD16}"));
                Assert.That(button.GetValue("Default Visible"), Is.EqualTo("Yes"));
            }

            SsoBho.UnregisterBHO(typeof(SsoBho));

            using (var plugIns = Registry.LocalMachine.OpenSubKey(SsoBho.BHO_REGISTRY_KEY_NAME))
                Assert.That(plugIns.OpenSubKey(PlugInClsid), Is.Null);
            using (var buttons = Registry.LocalMachine.OpenSubKey(CommandBarButton.RegistryKeyPath))
                Assert.That(buttons.OpenSubKey(ButtonClsid), Is.Null);
        }
    }
}
