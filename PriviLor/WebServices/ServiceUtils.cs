/*
 * Builds the full server URL for a relative path from the scheme, host and port in the app
 * settings registered as a global DependencyService instance.
 */
namespace PriviLor.WebServices
{
    using Xamarin.Forms;

    public class ServiceUtils
    {
        public static string BuildUri(string path)
        {
            // The settings are read again on every call, so a changed host or port applies from
            // the next request built.
            var appSettings = DependencyService.Get<IAppSettings>(DependencyFetchTarget.GlobalInstance);
            var builder = new System.UriBuilder
            {
                Scheme = appSettings.WebserverProtocol,
                Host = appSettings.WebserverUrl,
                Port = appSettings.Port,
                Path = path
            };

            return builder.ToString();
        }
    }
}
