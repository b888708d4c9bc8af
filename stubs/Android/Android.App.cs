// Stands in for Mono.Android (Android.App), which no registry here serves.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public string Theme { get; set; }
    }

    public class Activity : Context
    {
        internal static Activity m_current;

        public Activity()
        {
            m_current = this;
        }

        /// <summary>
        /// Does what Android does when the user opens the app: creates the activity on the main
        /// thread and calls its OnCreate with no saved state.
        /// </summary>
        public static Activity Start(Type activityType)
        {
            // Android gives every app its own files folders; here they are the user's folders under HOME.
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments, System.Environment.SpecialFolderOption.Create);
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures, System.Environment.SpecialFolderOption.Create);
            return Invoke(() =>
            {
                Activity activity = (Activity)System.Activator.CreateInstance(activityType);
                activity.OnCreate(null);
                return activity;
            });
        }

        /// <summary>Runs the action on the app's main thread and waits for it; its exception is rethrown here.</summary>
        public static void Invoke(Action action)
        {
            MainLooper.Invoke(action);
        }

        public static T Invoke<T>(Func<T> func)
        {
            T result = default(T);
            MainLooper.Invoke(() => { result = func(); });
            return result;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public virtual void OnBackPressed()
        {
        }
    }

    public class Application : Context
    {
        /// <summary>The app's context: the current activity.</summary>
        public static Context Context
        {
            get { return Activity.m_current; }
        }
    }

    public class AlertDialog
    {
        public class Builder
        {
            private string m_title;
            private string m_message;
            private string m_positive;
            private EventHandler<DialogClickEventArgs> m_positiveHandler;

            public Builder(Context context)
            {
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                m_positive = text;
                m_positiveHandler = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return this;
            }

            public Builder SetMessage(string message)
            {
                m_message = message;
                return this;
            }

            public Builder SetTitle(string title)
            {
                m_title = title;
                return this;
            }

            /// <summary>Shows the dialog to a user who taps the positive button.</summary>
            public AlertDialog Show()
            {
                AlertDialog dialog = new AlertDialog();
                FormsApplicationActivity.RecordAlert(m_title, m_message, m_positive);
                m_positiveHandler?.Invoke(dialog, new DialogClickEventArgs());
                return dialog;
            }
        }
    }
}
