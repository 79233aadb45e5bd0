/*
 * Holds a bookmark's credentials, notes, application launch settings and script, and tracks
 * whether a new password was supplied.
 */
using CalmeMex.Model;


namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto
{
    public class DesktopBookmarkAttributes
    {
        public string Title { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Notes { get; set; }
        public string Enc1 { get; set; }
        public string Enc2 { get; set; }
        string _newPassword;
        public string NewPassword { get => _newPassword; set {
                _newPassword = value;
                // Null, empty or whitespace-only values clear NewPasswordSet, and any other value
                // sets it.
                NewPasswordSet = !string.IsNullOrWhiteSpace(_newPassword);
            } }
        public string AppPath { get; set; }
        public bool AllowOsLaunch { get; set; }
        public string DslScript { get; set; }
        public bool NewPasswordSet { get; set; } = false;
    }
} 
