using System;
using NUnit.Framework;

namespace CalmeMex.Crypto.Tests
{
    public class KeyDerivationTests
    {
        [Test]
        public void GeneratedPasswordMeetsThePolicyItWasMadeFor()
        {
            string password = KeyDerivation.GenerateRandomKey(12, true, true, true, true, "#!");

            Assert.AreEqual(12, password.Length);
            Assert.IsTrue(KeyDerivation.KeyMeetsPolicy(password, 12, true, true, true, true, "#!"));
        }

        [TestCase("password1#", 16, Description = "no uppercase")]
        [TestCase("PASSWORD1#", 16, Description = "no lowercase")]
        [TestCase("Password#", 16, Description = "no digit")]
        [TestCase("Password1", 16, Description = "no special character")]
        [TestCase("Password1$", 16, Description = "special character not permitted")]
        [TestCase("Password1#", 9, Description = "too long")]
        [TestCase("", 16, Description = "empty")]
        public void WeakKeyFailsPolicy(string key, int maximumLength)
        {
            Assert.IsFalse(KeyDerivation.KeyMeetsPolicy(key, maximumLength, true, true, true, true, "#!"));
        }

        [Test]
        public void KeyTooShortForTheRequiredKindsIsRefused()
        {
            Assert.Throws<ArgumentException>(() => KeyDerivation.GenerateRandomKey(3, true, true, true, true, null));
        }

        [Test]
        public void ClientHashOfAPassPhraseDependsOnItsSalt()
        {
            string salt = Convert.ToBase64String(RandomHelper.CreateAndFillByteArray(16));
            string otherSalt = Convert.ToBase64String(RandomHelper.CreateAndFillByteArray(16));

            string hash = KeyDerivation.DoClientHashingOfPassPhrase("pass phrase", salt);

            Assert.AreEqual(hash, KeyDerivation.DoClientHashingOfPassPhrase("pass phrase", salt));
            Assert.AreNotEqual(hash, KeyDerivation.DoClientHashingOfPassPhrase("pass phrase", otherSalt));
            Assert.AreNotEqual(hash, KeyDerivation.DoClientHashingOfPassPhrase("other phrase", salt));
        }
    }
}
