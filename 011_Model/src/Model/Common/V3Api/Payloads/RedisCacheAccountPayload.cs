using CalmeMex.Model.Common.Generation;


namespace CalmeMex.Model.Common.V3Api.Payloads
{
    /// <summary>
    /// Used to control the parameters controlling the putting and getting of cached entries.
    /// Has extra parameter of Payload.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [IgnoreGeneration]
    public class RedisCacheParameterT<T> : V2Api.RedisCacheParameter
    {
        public T Payload { get; set; }

    }
}
