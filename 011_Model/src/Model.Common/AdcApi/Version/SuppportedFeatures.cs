/*
 * Combinable bit flags for optional API features; Basics is zero, meaning no extra feature.
 */
using System;

namespace CalmeMex.Model.Common.AdcApi
{
    [Flags]
    public enum SupportedFeatures
    {
        Basics              = (0),        
        EncryptedPasswords  = (1 << 0),
        Unlock              = (1 << 1)
    }
}
