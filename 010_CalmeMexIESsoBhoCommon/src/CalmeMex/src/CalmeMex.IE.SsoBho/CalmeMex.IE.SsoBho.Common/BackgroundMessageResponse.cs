namespace CalmeMex.IE.SsoBho.Common
{
    public class BackgroundMessageResponse
    {
        public BackgroundMessageResponse(string serializedData, string responseMessageName)
        {
            SerializedData = serializedData;
            ResponseMessageName = responseMessageName;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundMessageResponse"/> class. The <see cref="ResponseMessageName"/> property is set to null.
        /// </summary>
        /// <param name="serializedData"></param>
        public BackgroundMessageResponse(string serializedData)
        {
            SerializedData = serializedData;
        }

        /// <summary>
        /// Gets or sets the Data that is returned from the Background process.
        /// </summary>
        public string SerializedData { get; set; }

        /// <summary>
        /// Gets or sets the name of the message that will be send to the Background process.
        /// </summary>
        public string ResponseMessageName { get; set; }
    }
}
