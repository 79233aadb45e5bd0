/*
 * Describes how to find a process: by executable filename when one is set, otherwise by window
 * caption, either against the constant TextToMatch or, when that is blank, against a bookmark
 * attribute. The three Is…Match properties split the cases so that only one is true at a time.
 * IsValid checks the chosen case and fills ErrorMessage. The IsMatchFor override tests caption
 * text against TextToMatch, not the base ControlContentPattern.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;

public class ProcessMatchOptions : StringMatchOptions
{
    public Process Process { get; set; }
    /// <summary>
    /// Filename wins: a non-blank ExecutableFilename makes both caption cases false, whatever
    /// TextToMatch holds.
    /// </summary>
    public bool IsFilenameMatch => !string.IsNullOrWhiteSpace(ExecutableFilename);
    public bool IsCaptionConstantMatch => !IsFilenameMatch && !string.IsNullOrWhiteSpace(TextToMatch);
    public bool IsCaptionAttributeMatch => !IsFilenameMatch && string.IsNullOrWhiteSpace(TextToMatch);

    public string ExecutableFilename { get; set; }

    public int Timeout { get; set; }

    public string TextToMatch { get; set; }

    public BookmarkAttribute AttributeToMatch { get; set; }

    public string ErrorMessage { get; private set; }

    public bool IsValid()
    {
        // Reset on every call so a message from an earlier failed check does not linger.
        ErrorMessage = "";
        bool result;

        if (IsFilenameMatch)
        {
            // Filename mode passes without looking at ContentMatch or AttributeToMatch.
            result = true;
        }
        else if (IsCaptionConstantMatch || IsCaptionAttributeMatch)
        {
            result = true;
            if (ContentMatch == StringMatch.Unsupported)
            {
                result = false;
                ErrorMessage = $"Invalid String Match option supplied.";
            }
            if (IsCaptionAttributeMatch && AttributeToMatch == BookmarkAttribute.Unsupported)
            {
                result = false;
                // Appends with a space so both failures show, e.g. "Invalid String Match option
                // supplied. Invalid bookmark attribute name supplied."
                ErrorMessage += ((ErrorMessage == "" ? "" : " ") + "Invalid bookmark attribute name supplied.");
            }
        }
        else
        {
            result = false;
            ErrorMessage = $"Invalid process match options supplied";
        }

        return result;
    }

    public override string ToString()
    {
        string rc;
        if (IsFilenameMatch)
        {
            rc = $"MatchBy Filename {ContentMatch.ToString()} {ExecutableFilename}";
        }
        else if (IsCaptionConstantMatch)
        {
            rc = $"MatchBy Caption {ContentMatch.ToString()} Constant '{TextToMatch}'";
        }
        else if (IsCaptionAttributeMatch)
        {
            rc = $"MatchBy Caption {ContentMatch.ToString()} Attribute {AttributeToMatch.ToString()}";
        }
        else
        {
            rc = $"Invalid Process Match Options";
        }

        return rc;
    }

    public override bool IsMatchFor(string controlText)
    {
        bool isMatch = false;
        string regexPattern = null;
        switch (ContentMatch)
        {
            case StringMatch.Contains:
                // Case-insensitive substring test using invariant lowering, so the result does not
                // depend on the current culture.
                isMatch = controlText.ToLower(CultureInfo.InvariantCulture).Contains(TextToMatch.ToLower(CultureInfo.InvariantCulture));
                break;
            case StringMatch.EndsWith:
                // Escaping makes TextToMatch literal, and trailing whitespace is allowed: Notepad
                // becomes Notepad\s*$, which matches "Untitled - Notepad  ".
                regexPattern = $"{Regex.Escape(TextToMatch)}\\s*$";
                break;
            case StringMatch.StartsWith:
                regexPattern = $"^\\s*{Regex.Escape(TextToMatch)}";
                break;
            case StringMatch.Regex:
                // TextToMatch is used unescaped as the pattern.
                regexPattern = TextToMatch;
                break;
        }
        // Null means no regex case ran: Contains has already set isMatch, and any other
        // ContentMatch leaves it false.
        if (regexPattern != null)
        {
            isMatch = Regex.IsMatch(controlText, regexPattern, RegexOptions.IgnoreCase);
        }

        return isMatch;
    }
}
