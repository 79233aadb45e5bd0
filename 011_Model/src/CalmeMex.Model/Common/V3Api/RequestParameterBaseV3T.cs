/*
 * Adds a typed Payload to the unified request parameters, which sign with HMAC by default.
 */
namespace CalmeMex.Model.Common.V3Api
{
    public class UnifiedRequestMessageBaseParametersT<T> : UnifiedRequestMessageBaseParameters
    {
        public T Payload { get; set; }
    }
}
