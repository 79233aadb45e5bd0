/*
 * Turns literal text and lexer key tokens into strings in the SendKeys brace syntax.
 */
namespace CalmeMex.Desktop.Service.Helpers
{
	public static class SendKeysHelper
	{
		public static string PrepareStringForSendKeys(string input)
		{
			if(input==null)
			{
				return null;
			}

			// Braces become placeholders first because later steps insert braces that must not be
			// escaped again; the placeholders turn into {{} and {}} last, so "a+{b}" yields
			// "a{+}{{}b{}}".
			return input
					.Replace("{","-!OpenCurly!-")
					.Replace("}","-!CloseCurly!-")
					.Replace("+", "{+}")
					.Replace("^", "{^}")
					.Replace("%", "{%}")
					.Replace("~", "{~}")
					.Replace("(", "{(}")
					.Replace(")", "{)}")
					.Replace("[", "{[}")
					.Replace("]", "{]}")
					.Replace("-!OpenCurly!-","{{}")
					.Replace("-!CloseCurly!-","{}}");
		}

		public static string DeriveSendKeyForKnownKey(string lexerToken)
		{
			// Matching is case-insensitive, so ESCAPE and escape both give {ESC}.
			switch(lexerToken.ToLowerInvariant())
			{
				case "down_arrow":
				return "{DOWN}";

				case "escape":
				return "{ESC}";

				case "left_arrow":
				return "{LEFT}";

				case "pagedown":
				return "{PGDN}";

				case "pageup":
				return "{PGUP}";

				case "printscreen":
				return "{PRTSC}";

				case "right_arrow":
				return "{RIGHT}";

				case "up_arrow":
				return "{UP}";

				case "keypad_add":
				return "{ADD}";

				case "keypad_subtract":
				return "{SUBTRACT}";

				case "keypad_multiply":
				return "{MULTIPLY}";

				case "keypad_divide":
				return "{DIVIDE}";

				default:
				// Unlisted tokens are wrapped in braces with their original case, so "enter"
				// becomes "{enter}".
				return string.Format("{{{0}}}",lexerToken);
			}
		}
	}
}
