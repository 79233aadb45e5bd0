/*
 * Holds a match mode and a pattern, and tests a control's text against them without regard to
 * case: a plain substring check for Contains, and a regex for the other modes.
 */
using System.Text.RegularExpressions;

namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;

public class StringMatchOptions
{
    public StringMatch ContentMatch { get; set; }

    public string ControlContentPattern { get; set; }

    public virtual bool IsMatchFor(string controlText)
    {
        bool isMatch = false;
        // Starts true so the three regex cases fall through to the regex call; Contains and the
        // default case clear it.
        bool isRegexMatch = true;
        var regexPattern = "";

        switch (ContentMatch)
        {
            case StringMatch.Contains:
                isMatch = controlText.ToLowerInvariant().Contains(ControlContentPattern.ToLowerInvariant());
                isRegexMatch = false;
                break;
            case StringMatch.EndsWith:
                // Escaped literal with optional trailing whitespace, e.g. OK gives OK\s*$, which
                // matches "OK " but not "OK!".
                regexPattern = $"{Regex.Escape(ControlContentPattern)}\\s*$";
                break;
            case StringMatch.StartsWith:
                regexPattern = $"^\\s*{Regex.Escape(ControlContentPattern)}";
                break;
            case StringMatch.Regex:
                regexPattern = ControlContentPattern;
                break;
            default:
                // Unsupported or unrecognised modes never match.
                isRegexMatch = false;
                isMatch = false;
                break;
        }

        if (isRegexMatch)
        {
            isMatch = Regex.IsMatch(controlText, regexPattern, RegexOptions.IgnoreCase);
        }
        return isMatch;
    }
}
