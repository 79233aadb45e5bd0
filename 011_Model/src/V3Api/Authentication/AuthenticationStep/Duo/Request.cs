namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;

    /// <summary>
    /// Request model to hold Request qeury parameters. It is a Dictionary of strings.
    /// You can create a new Request query using key/value pairs for query string parameters:
    ///
    /// myRequest = new EnrolRequest {
    ///     {RequestParameters.Username, username},
    ///     {RequestParameters.ValidSeconds, 86400}
    /// };
    /// </summary>
    public abstract class Request : Dictionary<string, string>
    {
        protected string GetValue(string name)
        {
            string value;
            return this.TryGetValue(name, out value) ? value : default(string);
        }

        protected void SetValue(string name, string value)
        {
            if (value == null)
            {
                this.Remove(name);
                return;
            }

            this[name] = value;
        }

        public override string ToString()
        {
            var querystringBuilder = new StringBuilder();

            foreach (var pair in this.OrderBy(o => o.Key))
            {
                // ToString used to be UrlEncode - but this changed UriDataString2 (space) to UriDataString1 (+)
                var encodedValue = WebUtility.UrlEncode(pair.Value);

                querystringBuilder.Append($"{pair.Key}={encodedValue.Replace("+", "%20")}&");
            }

            // Remove trailing ampersand
            return querystringBuilder.ToString().TrimEnd(new[] { '&' });
        }
    }
}
