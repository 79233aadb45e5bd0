namespace CalmeMex.Crypto
{
    public enum FindX509CertificateBy
    {
        /// <summary>
        /// Search for certificate by the Subject Distinguished Name.
        /// When two SubjectDistinguishedNames are created with the same value,
        /// X509 certificate store will make the value unique. E.g. trying to add 
        /// another MyUniqueCertificateName will be added as MyUniqueCertificateName, MyUniqueCertificateName(2).
        /// 
        /// The searchKey should be the explicit name of the Subject Distinguished Name. 
        /// Do not add CN=
        /// </summary>
        SubjectDistinguishedName,
        /// <summary>
        /// The thumbprint is always a unique key.
        /// The searchKey should the value of the thumbprint.
        /// </summary>
        Thumbprint,
        /// <summary>
        /// Search for the certificate files DNS entries i.e. DNS=mywebsite.example.
        /// Remember that these can be comma delimited. 
        /// SubjectName can contain more that one DNS entry
        /// </summary>
        SubjectName
    }
}
