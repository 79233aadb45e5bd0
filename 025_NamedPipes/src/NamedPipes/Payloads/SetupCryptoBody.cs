/*
 * Serializable pipe payload carrying one public key as PEM text.
 */
using System;

namespace CalmeMex.Desktop.Service.NamedPipes.Payloads
{
    [Serializable]
    public class SetupCryptoBody
    {
        public string ManagerPublicKeyPem { get; set; }
    }
}
