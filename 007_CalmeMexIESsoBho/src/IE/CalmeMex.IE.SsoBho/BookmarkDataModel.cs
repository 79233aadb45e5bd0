using CalmeMex.Data;
using CalmeMex.IE.SsoBho.WebAppInteraction.DataSetInstanceTemplate;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.IE.SsoBho
{
  public class BookmarkDataModel : WebBookmarkModel
  {
    /// <summary>
    /// True if this bookmark is logged in - set that client side
    /// </summary>
    public bool LoggedIn { get; set; }
    public bool ChangingPassword { get; set; }
    public string OldPassword { get; set; }
    public string NewPassword { get; set; }
    /// <summary>
    /// SSO wants to send username and password to specific tab
    /// </summary>
    public string TargetTabId { get; set; }
    /// <summary>
    /// Current step in the login page
    /// </summary>
    public int CurrentStep { get; set; }
    /// <summary>
    /// Auto submit after username and password submitted 
    /// </summary>
    public bool AutoSubmit { get; set; }
    /// <summary>
    /// Set if the bookmark login script has finished executing
    /// </summary>
    public bool ScriptCompleted { get; set; }
    /// <summary>
    /// Show UI control
    /// </summary>
    public bool ShowControls { get; set; }
    /// <summary>
    /// Page is perform login, check login or change password
    /// </summary>
    public string Action { get; set; }
    /// <summary>
    /// The website PolicyModel if for password changing
    /// </summary>
    public PasswordPolicyModel PasswordPolicy { get; set; }
    public bool RequireUserValidation { get; set; } 
    /// <summary>
    /// Generate a random oassword if this feature is available
    /// </summary>
    public bool AutomatedPasswordChange { get; set; }
    public BookmarkDataModel()
    {
      AutoSubmit = true;
      RequireUserValidation = true;
    }
  }
}
