using System;
using NUnit.Framework;

namespace CalmeMex.Crypto.Tests
{
    public class DpApiHelperTests
    {
        [Test]
        public void ProtectedTextOpensOnlyWithItsEntropy()
        {
            string entropy = Convert.ToBase64String(new byte[] { 9, 8, 7 });

            string forUser = DpApiHelper.EncryptCurrentUser("api key", entropy);
            string forMachine = DpApiHelper.EncryptLocalMachine("api key", null);

            Assert.AreEqual("api key", DpApiHelper.DecryptCurrentUser(forUser, entropy));
            Assert.AreEqual("api key", DpApiHelper.DecryptLocalMachine(forMachine, null));
            Assert.AreEqual(string.Empty, DpApiHelper.DecryptCurrentUser(forUser, Convert.ToBase64String(new byte[] { 1 })));
        }
    }
}
