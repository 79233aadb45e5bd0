using System;
using System.Linq;
using CalmeMex.Crypto;
using CalmeMex.Desktop.Service.Helpers;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.Models;
using NUnit.Framework;

namespace CalmeMex.Desktop.Service.Tests
{
    public class HelperTests
    {
        [SetUp]
        public void SetUpBookmarkEncryption()
        {
            // The bookmark's fields are kept encrypted with the pass phrase and party salt
            new BookmarkEncryptionHelper(Convert.ToBase64String(RandomHelper.CreateAndFillByteArray(64)), RandomHelper.CreateAndFillByteArray(16), null);
        }

        [Test]
        public void GeneratedPasswordsFollowThePolicy()
        {
            var policy = new PasswordPolicy
            {
                MaximumNumberCharacters = 16,
                RequireUppercaseAlphabetic = true,
                RequireLowercaseAlphabetic = true,
                RequireNumeric = true,
                RequireSpecial = true,
                PermittedSpecialCharacters = "#!"
            };

            for (int i = 0; i < 50; i++)
            {
                var password = PasswordGenerator.GeneratePassword(policy);

                Assert.AreEqual(16, password.Length);
                Assert.IsTrue(password.Any(char.IsUpper), password);
                Assert.IsTrue(password.Any(char.IsLower), password);
                Assert.IsTrue(password.Any(char.IsDigit), password);
                Assert.IsTrue(password.Any(c => c == '#' || c == '!'), password);
                Assert.IsTrue(password.All(c => char.IsLetterOrDigit(c) || c == '#' || c == '!'), password);
                Assert.IsTrue(PasswordGenerator.ValidatePassword(password, policy), password);
            }
        }

        [Test]
        public void PasswordsOutsideThePolicyAreRejected()
        {
            var policy = new PasswordPolicy
            {
                MaximumNumberCharacters = 10,
                RequireUppercaseAlphabetic = true,
                RequireNumeric = true,
                RequireSpecial = true,
                PermittedSpecialCharacters = "#"
            };

            Assert.IsTrue(PasswordGenerator.ValidatePassword("Abc#12", policy));
            Assert.IsFalse(PasswordGenerator.ValidatePassword("abc#12", policy), "no upper case");
            Assert.IsFalse(PasswordGenerator.ValidatePassword("Abc#de", policy), "no digit");
            Assert.IsFalse(PasswordGenerator.ValidatePassword("Abcd12", policy), "no special character");
            Assert.IsFalse(PasswordGenerator.ValidatePassword("Abc!12", policy), "special character not permitted");
            Assert.IsFalse(PasswordGenerator.ValidatePassword("Abc#1234567", policy), "too long");
        }

        [Test]
        public void SendKeysCharactersAreEscaped()
        {
            Assert.AreEqual("a{+}b{^}c{%}d{~}e{(}f{)}g{[}h{]}", SendKeysHelper.PrepareStringForSendKeys("a+b^c%d~e(f)g[h]"));
            Assert.AreEqual("{{}x{}}", SendKeysHelper.PrepareStringForSendKeys("{x}"));
            Assert.AreEqual("plain", SendKeysHelper.PrepareStringForSendKeys("plain"));
            Assert.IsNull(SendKeysHelper.PrepareStringForSendKeys(null));
        }

        [Test]
        public void KnownKeysBecomeSendKeysCodes()
        {
            Assert.AreEqual("{DOWN}", SendKeysHelper.DeriveSendKeyForKnownKey("DOWN_ARROW"));
            Assert.AreEqual("{ESC}", SendKeysHelper.DeriveSendKeyForKnownKey("escape"));
            Assert.AreEqual("{PGDN}", SendKeysHelper.DeriveSendKeyForKnownKey("PageDown"));
            Assert.AreEqual("{ADD}", SendKeysHelper.DeriveSendKeyForKnownKey("keypad_add"));
            Assert.AreEqual("{TAB}", SendKeysHelper.DeriveSendKeyForKnownKey("TAB"));
        }

        [Test]
        public void BookmarkScriptGetsTheEscapedCredentials()
        {
            var bookmark = NewBookmark(new DesktopApplicationTemplate { AutoTypeExpression = "{Username}{TAB}{Password}{ENTER}" });
            bookmark.UserName = "me+you";
            bookmark.Password = "p(w)d%";

            Assert.AreEqual("me{+}you{TAB}p{(}w{)}d{%}{ENTER}", bookmark.FormatForSendkeys());
        }

        [Test]
        public void NewPasswordIsGeneratedByTheTemplatesPolicy()
        {
            var policy = new PasswordPolicy { MaximumNumberCharacters = 12, RequireUppercaseAlphabetic = true, RequireNumeric = true };
            var bookmark = NewBookmark(new DesktopApplicationTemplate { PasswordPolicy = policy });
            bookmark.UserName = "me";
            bookmark.Password = "old";

            var keys = bookmark.FormatForSendkeys("{Password}{TAB}{NewPassword}{TAB}{NewPassword}");

            var newPassword = bookmark.Password;
            Assert.AreNotEqual("old", newPassword);
            Assert.IsTrue(PasswordGenerator.ValidatePassword(newPassword, policy), newPassword);
            var escaped = SendKeysHelper.PrepareStringForSendKeys(newPassword);
            Assert.AreEqual("old{TAB}" + escaped + "{TAB}" + escaped, keys);
        }

        [Test]
        public void NewPasswordNeedsAPolicy()
        {
            var bookmark = NewBookmark(new DesktopApplicationTemplate());

            Assert.Throws<InvalidOperationException>(() => bookmark.FormatForSendkeys("{NewPassword}"));
        }

        [TestCase("someone@example.com", true)]
        [TestCase("first.last@sub.example.co.uk", true)]
        [TestCase("\"quoted name\"@example.com", true)]
        [TestCase("user@[192.168.0.1]", true)]
        [TestCase("no-at-sign.example.com", false)]
        [TestCase("two@@example.com", false)]
        [TestCase("user@nodot", false)]
        [TestCase("spaces in@example.com", false)]
        [TestCase("", false)]
        public void EmailAddressesAreChecked(string address, bool valid)
        {
            Assert.AreEqual(valid, EmailHelpers.IsValidEmailAddress(address));
        }

        private static DesktopBookmark NewBookmark(DesktopApplicationTemplate template)
        {
            template.ApplicationName = "Demo";
            return new DesktopBookmark(template, KeyDerivation.GenerateRandomKey(48, true));
        }
    }
}
