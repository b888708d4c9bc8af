/*
 * Gets an access token by posting the username and password as URL-encoded form fields to the
 * server's token endpoint. Login returns the raw JSON response when it contains "access_token" and
 * throws otherwise. It catches every failure, including network errors, and rethrows it as a plain
 * Exception that carries only the original message. No Authorization header is sent here, and the
 * class holds no token.
 */
namespace PriviLor.WebServices
{
    using System;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;
    using System.Net.Http;

    internal class LoginService
    {
        // Name of endpoint is token
        private const string EndPoint = "token";
        public LoginService() { }

        public async Task<string> Login(string username, string password)
        {
            string json = "";
            // Create HttpWebRequest object for token
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ServiceUtils.BuildUri(EndPoint));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";

            // The username and password are URL-encoded, so characters such as & or = inside them
            // cannot split the form body into extra fields. CLIENT_ID and grant_type go in as they
            // are.
            string encodedContent = string.Format("client_id={0}&username={1}&password={2}&grant_type=password",
                                                  PriviLor.Shared.ExpectConstants.CLIENT_ID,
                                                  WebUtility.UrlEncode(username),
                                                  WebUtility.UrlEncode(password));
            var buff = Encoding.UTF8.GetBytes(encodedContent);
            try
            {
                if (buff.Length > 0)
                {
                    // The whole body is written and the request stream closed before the response
                    // is requested, which HttpWebRequest requires.
                    using (var stream = await request.GetRequestStreamAsync())
                    {
                        stream.Write(buff, 0, buff.Length);
                    }
                    using (var response = (HttpWebResponse)await request.GetResponseAsync())
                    using (var stream = response.GetResponseStream())
                    {
                        if (stream == null)
                        {
                            throw new InvalidOperationException("WebResponse not received.");
                        }
                        json = new System.IO.StreamReader(stream).ReadToEnd();
                        // Success is a substring test on the raw text. The caller gets the
                        // unparsed JSON string and must read the token from it itself.
                        if (!json.Contains("access_token"))
                        {
                            throw (new InvalidOperationException("Username/password incorrect!"));
                        }
                        return json;
                    }
                }
                else
                {
                    throw (new Exception("Something went wrong!"));
                }
            }
            catch (Exception ex)
            {
                // Callers see only a plain Exception with the message text. The original exception
                // type, such as a WebException with its HTTP status, is not passed on.
                throw (new Exception(ex.Message));
            }
        }
    }
}
