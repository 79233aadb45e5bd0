/*
 * Tests how ControlSelectOptions.IsMatchFor compares a control's text with ControlContentPattern,
 * using the mode set in ContentMatch. Each test sets the mode once and then reuses the same
 * options object, changing only the pattern, so each assertion reflects the latest pattern. The
 * tests expect Contains, StartsWith and EndsWith to ignore letter case, and StartsWith and
 * EndsWith to ignore spaces around the checked text. They also expect Regex patterns to match
 * without regard to case.
 */
using NUnit.Framework;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    [TestFixture(Category = "DSL Desktop - Content Matching")]
    internal class ControlContentMatchingTests
    {
        [Test]
        public void Contains()
        {
            const string checkAgainst = "This is Jo's login window";

            var options = new ControlSelectOptions { ContentMatch = StringMatch.Contains, ControlContentPattern = "Jo" };
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "jo";       // case-insensitive
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            // The pattern may span an apostrophe and a space; "jo's log" matches as one substring.
            options.ControlContentPattern = "jo's log";
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "rats";     // mismatch
            Assert.IsFalse(options.IsMatchFor(checkAgainst));
        }

        [Test]
        public void StartsWith()
        {
            const string checkAgainst = "This is Jo's login window";

            var options = new ControlSelectOptions { ContentMatch = StringMatch.StartsWith, ControlContentPattern = "Thi" };
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "thi";       // case-insensitive
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "this is";
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            // "jo" occurs in the text but not at its start, so StartsWith fails where Contains
            // would succeed.
            options.ControlContentPattern = "jo";     // mismatch
            Assert.IsFalse(options.IsMatchFor(checkAgainst));
        }

        [Test]
        public void StartsWith_Whitespace()
        {
            const string checkAgainst = "  This is Jo's login window  ";

            var options = new ControlSelectOptions { ContentMatch = StringMatch.StartsWith, ControlContentPattern = "Thi" };
            // The checked text begins with two spaces, yet "Thi" is expected to match, so
            // StartsWith must skip the leading whitespace.
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "thi";       // case-insensitive
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "this is";
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "jo";     // mismatch
            // "jo" still fails once the spaces are skipped, because the text then starts with
            // "This".
            Assert.IsFalse(options.IsMatchFor(checkAgainst));
        }

        [Test]
        public void EndsWith()
        {
            const string checkAgainst = "This is Jo's login window";

            var options = new ControlSelectOptions { ContentMatch = StringMatch.EndsWith, ControlContentPattern = "dow" };
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "window";
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "login window";
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "jo";     // mismatch
            // "jo" is in the middle of the text, not at its end.
            Assert.IsFalse(options.IsMatchFor(checkAgainst));
        }

        [Test]
        public void EndsWith_Whitespace()
        {
            const string checkAgainst = "  This is Jo's login window  ";

            var options = new ControlSelectOptions { ContentMatch = StringMatch.EndsWith, ControlContentPattern = "dow" };
            // The checked text ends with two spaces after "window", yet "dow" is expected to
            // match, so EndsWith must skip the trailing whitespace.
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "window";
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "login window";
            // A pattern of several words matches when it lines up with the trimmed end of the
            // text.
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            options.ControlContentPattern = "jo";     // mismatch
            Assert.IsFalse(options.IsMatchFor(checkAgainst));
        }

        [Test]
        public void Regex()
        {
            string checkAgainst = "jo.smith@someco.com";   // unquoted email address
            var options = new ControlSelectOptions { ContentMatch = StringMatch.Regex };

            // Match an unquoted email address
            const string emailRegex = @"\b[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,6}\b";
            options.ControlContentPattern = emailRegex;
            // The character classes list only capitals A-Z, yet the lower-case address is expected
            // to match, so the regex comparison must ignore case; "com" then satisfies [A-Z]{2,6}.
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            // Simpler - should match
            options.ControlContentPattern = @"smith\b";
            // In the address, "smith" is followed by "@", a non-word character, so \b holds right
            // after it.
            Assert.IsTrue(options.IsMatchFor(checkAgainst));

            // No match - no word boundary
            options.ControlContentPattern = @"smit\b";
            // After "smit" comes "h", a word character, so \b cannot hold there and there is no
            // other "smit" in the text.
            Assert.IsFalse(options.IsMatchFor(checkAgainst));

            // No match at all
            checkAgainst = "NotAnEmail";
            options.ControlContentPattern = emailRegex;
            // "NotAnEmail" contains no "@", so the email pattern cannot match anywhere in it.
            Assert.IsFalse(options.IsMatchFor(checkAgainst));
        }
    }
}
