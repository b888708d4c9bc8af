// Stands in for Mono.Android (Android.Content, Android.Content.PM), which no registry here serves.
using System;
using System.Reflection;
using Android.Content.PM;
using Android.Net;

namespace Android.Content
{
    public class Context
    {
        public const string ConnectivityService = "connectivity";

        public string PackageName
        {
            // Gives the assembly's name in this stub, where Android gives the package name from
            // the manifest.
            get { return GetType().Assembly.GetName().Name; }
        }

        public PackageManager PackageManager
        {
            get { return new PackageManager(this); }
        }

        public object GetSystemService(string name)
        {
            // Any name other than ConnectivityService gives null in this stub, where Android
            // returns the matching system service.
            return name == ConnectivityService ? new ConnectivityManager() : null;
        }

        /// <summary>Another app would open the intent; here it is printed.</summary>
        public void StartActivity(Intent intent)
        {
            System.Console.WriteLine("Intent started: " + intent.Action + " " + intent.Data + " " + intent.Type);
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        /// <summary>The user picks an app for the target, so the target itself is what gets started.</summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            return target;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NewDocument = 0x80000,
        NewTask = 0x10000000
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MetaData = 0x80
    }

    public class PackageManager
    {
        private readonly Context m_context;

        internal PackageManager(Context context)
        {
            m_context = context;
        }

        /// <summary>The app's version name is its assembly's informational version.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // packageName and flags are ignored in this stub, so any package is found; Android
            // throws PackageManager.NameNotFoundException for an unknown one.
            AssemblyInformationalVersionAttribute version = m_context.GetType().Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            return new PackageInfo { VersionName = version?.InformationalVersion };
        }
    }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }
}
