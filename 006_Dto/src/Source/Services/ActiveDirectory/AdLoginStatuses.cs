/*
 * Pairs each Active Directory login outcome with a numeric id and a display message, grouped as
 * nested static classes so that callers read values such as Success.Id and Success.Message
 * together.
 */
namespace CalmeMex.ActiveDirectory
{
    public static class AdLoginStatuses
    {

        public static class Success
        {
            /// <summary>
            /// The fields are static readonly rather than const, so other assemblies read the
            /// current values at run time instead of copying them in at build time.
            /// </summary>
            public static readonly int Id = 0;
            public static readonly string Message = "Success";
        }
        public static class NoSuchUser
        {
            public static readonly int Id = 1;
            public static readonly string Message = "No Such User";
        }
        public static class NoValidADSettingsFound
        {
            public static readonly int Id = 2;
            public static readonly string Message = "No valid AD settings found";
        }
        public static class UserIsNotADEnabled
        {
            public static readonly int Id = 3;
            public static readonly string Message = "User is not AD enabled";
        }

        public static class UserNotFoundInAD
        {
            public static readonly int Id = 4;
            public static readonly string Message = "User not found in AD";
        }
        public static class UserIsDisabledInAD
        {
            public static readonly int Id = 5;
            public static readonly string Message = "User is disabled in AD";
        }

        public static class InvalidSignature
        {
            public static readonly int Id = 6;
            public static readonly string Message = "Signature not valid";
        }

        public static class InvalidCredentials
        {
            public static readonly int Id = 7;
            public static readonly string Message = "Invalid Credentials";
        }

        public static class NoPassPhrase
        {
            /// <summary>
            /// No nested class uses id 8, and this outcome's message reports a pending second step
            /// rather than a failure.
            /// </summary>
            public static readonly int Id = 9;
            public static readonly string Message = "Awaiting Step 2";
        }
    }
}
