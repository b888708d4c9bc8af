// Stands in for Mono.Android (Android.Net, Java.IO) and Android.Support.V4 (FileProvider), which no registry here serves.
using System.IO;
using Android.Content;

namespace Android.Net
{
    public class Uri
    {
        private readonly string m_uri;

        private Uri(string uri)
        {
            m_uri = uri;
        }

        internal static Uri Parse(string uri)
        {
            return new Uri(uri);
        }

        public override string ToString()
        {
            return m_uri;
        }
    }

    public class ConnectivityManager
    {
        /// <summary>A test sets this to take the device offline.</summary>
        public static bool Offline;

        /// <summary>The machine counts as connected (the app's server may be on loopback) unless Offline is set.</summary>
        public NetworkInfo ActiveNetworkInfo
        {
            get { return Offline ? null : new NetworkInfo(); }
        }
    }

    public class NetworkInfo
    {
        public bool IsConnectedOrConnecting
        {
            // Always true in this stub; on Android it reports whether the network is connected or
            // connecting.
            get { return true; }
        }
    }
}

namespace Android.Support.V4.Content
{
    public class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // Appends the absolute path to the authority in this stub; Android's FileProvider maps
            // the file through its configured paths and throws for a file outside them.
            return Android.Net.Uri.Parse("content://" + authority + file.AbsolutePath);
        }
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            AbsolutePath = Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public bool SetReadable(bool readable)
        {
            return SetReadable(readable, true);
        }

        public bool SetReadable(bool readable, bool ownerOnly)
        {
            return SetMode(UnixFileMode.UserRead, UnixFileMode.GroupRead | UnixFileMode.OtherRead, readable, ownerOnly);
        }

        public bool SetWritable(bool writable, bool ownerOnly)
        {
            return SetMode(UnixFileMode.UserWrite, UnixFileMode.GroupWrite | UnixFileMode.OtherWrite, writable, ownerOnly);
        }

        private bool SetMode(UnixFileMode owner, UnixFileMode others, bool on, bool ownerOnly)
        {
            if (!System.IO.File.Exists(AbsolutePath))
            {
                return false;
            }
            UnixFileMode bits = ownerOnly ? owner : owner | others;
            UnixFileMode mode = System.IO.File.GetUnixFileMode(AbsolutePath);
            System.IO.File.SetUnixFileMode(AbsolutePath, on ? mode | bits : mode & ~bits);
            return true;
        }
    }
}
