using Android.App;

namespace CalmeMex.Android.Activities
{
    /// <summary>
    /// The screen App sends the user to when the session ends (absent from the repository); App names only its type
    /// </summary>
    public class IntermediateActivity : Activity
    {
    }
}
