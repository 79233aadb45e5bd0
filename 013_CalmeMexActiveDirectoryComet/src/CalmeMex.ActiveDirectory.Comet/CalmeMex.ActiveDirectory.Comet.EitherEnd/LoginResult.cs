namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    public enum LoginResult {
        Allowed = 0,
        Denied = 1,
        NewPasswordNeeded = 2,
        Broken = 3
    }
}
