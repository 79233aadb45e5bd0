/*
 * Holds process-wide desktop client state: one lazily created shared instance that carries the
 * user context, plus static login flags. ConnectivityLost marks the current login result as
 * unsuccessful, and it notifies LoggedInStatusChanged subscribers only when LoggedIn was true
 * beforehand.
 */
using System;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.DesktopClient
{
    public class ApplicationState
    {
        private static ApplicationState _currentInstance;

        /// <summary>
        /// The instance is created on first access, and later reads return that same instance.
        /// </summary>
        public static ApplicationState Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new ApplicationState();
                }
                return _currentInstance;
            }
        }

        public DesktopUserContext UserContext { get; set; }

        public static bool LoggedIn { get; set; }
        public static string LoggedInStatus => LoggedIn ? "Logged In" : "Not Logged In";
        public static bool SingleSignOnSecondFactorRequired { get; set; }

        public event EventHandler LoggedInStatusChanged;
        public void RaiseLoggedInStatusChanged()
        {
            LoggedInStatusChanged?.Invoke(this, null);
        }

        public ApplicationState()
        {
            // Because it starts with an empty login result, ConnectivityLost finds a non-null
            // LoginResult unless a caller replaces it.
            UserContext = new DesktopUserContext {LoginResult = new V3Api.LoginResult3()};
        }

        public static void ConnectivityLost()
        {
            if (Current?.UserContext?.LoginResult != null)
            {
                // Captured before the change so the event fires only for a client that counted as
                // logged in.
                var previouslyLoggedIn = LoggedIn;
                Current.UserContext.LoginResult.Successful = false;
                if (previouslyLoggedIn)
                {
                    Current.RaiseLoggedInStatusChanged();
                }
            }
        }
    }
}
