using System;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    [Flags]
    public enum SupportedFeatures {
        Basics = 0,
        EncryptedPasswords = 0x01,
        Unlock = 0x02
    }
}
