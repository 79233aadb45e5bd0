namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    public enum ChangePasswordResult {
        Changed = 0,
        Failed = 1,
        UnknownUser = 2,
        PolicyNotMet = 3,
        Broken = 4
    }
}
