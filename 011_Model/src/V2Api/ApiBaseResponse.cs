namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using http = System.Net.HttpStatusCode;

    #endregion

    /// <summary>
    /// Login
    /// Response
    /// </summary>
    public class ApiBaseResponse
    {
        #region Properties

        public bool Successful { get; set; }

        public int ResultStatus { get; set; }

        public string Result { get; set; }

        public List<string> Comments { get; set; }

        [JsonIgnore]
        public string AllErrorText
        {
            get
            {
                return string.Join("\r\n", Result, string.Join("\r\n", Comments));
            }
        }

        public string ExceptionType { get; set; }

        public DateTime? Timestamp { get; set; }

        public http? HttpStatusCode { get; set; }

        #endregion

        #region Constructors
        public ApiBaseResponse()
        {
            Comments = new List<string>();
            ResultStatus = -1;
            Successful = false;
            Timestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// These values are just to make the code slightly more readable.
        /// If you call a constructor with a false value, you know that you are
        /// creating a response that indicates failure unless you change it.
        /// If you call it with a true value, it signals the opposite, that you
        /// are creating a successful default response.
        /// </summary>
        /// <param name="defaultToSuccess">Default to success</param>
        public ApiBaseResponse(bool defaultToSuccess) : this()
        {
            ResultStatus = defaultToSuccess ? 0 : -1;
            Successful = defaultToSuccess;
        }

        public ApiBaseResponse(Enum enumResult) : this()
        {
            ResultStatus = Convert.ToInt32(enumResult);
            Result = enumResult.ToString();
        }

        /// <summary>
        /// Grab the exception type, status, and exception message
        /// populate the comments with and inner exception details
        /// that we can find
        /// </summary>
        /// <param name="ex">The exception thrown</param>
        public ApiBaseResponse(Exception ex) : this()
        {
            ExceptionType = ex.GetType().ToString();
            ResultStatus = -1;
            Result = ex.Message;

            if (ex.InnerException != null)
            {
                Exception currentInnerException = ex.InnerException;
                while (currentInnerException != null)
                {
                    Comments.Add(currentInnerException.GetType().ToString());
                    Comments.Add(currentInnerException.Message);
                    currentInnerException = currentInnerException.InnerException;
                }
            }
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="apiBaseResponse">Values you'd like to copy to this object.</param>
        public ApiBaseResponse(ApiBaseResponse apiBaseResponse) : this()
        {
            CopyFrom(apiBaseResponse);
        }

        /// <summary>
        /// Default copy function, assumes you don't want to keep your existing comments.
        /// </summary>
        /// <param name="copyFrom">The response object that you want to copy from</param>
        public void CopyFrom(ApiBaseResponse copyFrom)
        {
            CopyFrom(copyFrom, false);
        }

        /// <summary>
        /// Copy comments, exception type, results, status code, and success from another
        /// ApiBaseResponse object.
        /// </summary>
        /// <param name="copyFrom"></param>
        /// <param name="appendComments">Preserve existing comments and new ones</param>
        public void CopyFrom(ApiBaseResponse copyFrom, bool appendComments)
        {
            if (copyFrom == null) return;
            if (!appendComments)
            {
                Comments.Clear();
            }

            Comments.AddRange(copyFrom.Comments);
            ExceptionType = copyFrom.ExceptionType;
            Result = copyFrom.Result;
            ResultStatus = copyFrom.ResultStatus;
            Successful = copyFrom.Successful;
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder(Result);

            if (Comments.Count > 0)
            {
                sb.Append(" [");
            }

            foreach (var comment in Comments)
            {
                sb.AppendFormat("'{0}'", comment);
            }

            if (Comments.Count > 0)
            {
                sb.Append("]");
            }

            return sb.ToString();
        }

        #endregion
    }
}
