/*
 * Combinable capability flags. Basics is zero, so HasFlag(Basics) is true for every value.
 */
using System;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    [Flags]
    public enum SupportedFeatures {
        Basics = 0,
        EncryptedPasswords = 0x01,
        Unlock = 0x02,
        AdcFeature = 0x04,
        EnterpriseFeature = 0x08,
        FullSync = 0x10,
        Encryption = 0x20
    }
}
