using Android.App;

namespace CalmeMex.Android.Activities
{
    /// <summary>
    /// The screen that picks one of several users for a login (absent from the repository); UsersAdapter uses only its LayoutInflater
    /// </summary>
    public class SelectUserActivity : Activity
    {
    }
}
