namespace PriviLor
{
    /// <summary>
    /// The region and web server the app talks to; each platform supplies its own.
    /// </summary>
    public interface IAppSettings
    {
        bool IsAustralia { get; }

        string WebserverProtocol { get; }

        string WebserverUrl { get; }

        int Port { get; }
    }
}
