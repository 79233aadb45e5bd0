/*
 * Turns text and key-name tokens into SendKeys syntax: literal text has each SendKeys special
 * character wrapped in braces, and key names become brace-wrapped key codes.
 */
namespace CalmeMex.DesktopAgent.SystrayApp.Helpers
{
    public static class SendKeysHelper
    {
        public static string PrepareStringForSendKeys(string input)
        {
            if (input == null)
                return null;

            // Braces are swapped to placeholders first because the later replacements add braces
            // of their own, which escaping afterwards would wrap again; for example "a+{" becomes
            // "a+-!OpenCurly!-", then "a{+}-!OpenCurly!-", then "a{+}{{}".
            return input
                .Replace("{", "-!OpenCurly!-")
                .Replace("}", "-!CloseCurly!-")
                .Replace("+", "{+}")
                .Replace("^", "{^}")
                .Replace("%", "{%}")
                .Replace("~", "{~}")
                .Replace("(", "{(}")
                .Replace(")", "{)}")
                .Replace("[", "{[}")
                .Replace("]", "{]}")
                .Replace("-!OpenCurly!-", "{{}")
                .Replace("-!CloseCurly!-", "{}}");
        }

        public static string DeriveSendKeyForKnownKey(string lexerToken)
        {
            // The lowercase form is used only for matching; an unmatched token keeps its original
            // case inside braces, so "Enter" yields "{Enter}".
            return lexerToken.ToLowerInvariant() switch
            {
                "down_arrow" => "{DOWN}",
                "escape" => "{ESC}",
                "left_arrow" => "{LEFT}",
                "pagedown" => "{PGDN}",
                "pageup" => "{PGUP}",
                "printscreen" => "{PRTSC}",
                "right_arrow" => "{RIGHT}",
                "up_arrow" => "{UP}",
                "keypad_add" => "{ADD}",
                "keypad_subtract" => "{SUBTRACT}",
                "keypad_multiply" => "{MULTIPLY}",
                "keypad_divide" => "{DIVIDE}",
                _ => $"{{{lexerToken}}}"
            };
        }
    }
}
