/*
 * Adds a typed payload to the private service parameters; the HMAC key still sets
 * IsPrivateServiceRequest through the base constructor.
 */
namespace CalmeMex.Model.Common.V3Api
{
    public class PrivateServiceRequestParametersV3<T> : PrivateServiceRequestParametersV3
    {
        public T Payload { get; set; }

        public PrivateServiceRequestParametersV3(string hmacKey) : base(hmacKey)
        {
        }
    }
}
