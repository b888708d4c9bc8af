/*
 * Hosts the Xamarin.Forms app on Android: the launcher activity installs crash handlers,
 * initialises Forms and loads App. Both unhandled-exception paths lead into LogUnhandledException,
 * which overwrites Fatal.log and also writes to the Android log. ErrorLogs and DisplayCrashReport
 * read that same file back. The Up button and the hardware back key first check the top page of
 * the navigation stack. An ExpectContentPage with a CustomBackButtonAction takes over from the
 * default handling; any other page gets Android's default.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using PriviLor.Views;
using Xamarin.Forms;

namespace PriviLor.Droid
{
    /// <summary>
    /// Because ScreenSize and Orientation are listed, rotating the device does not recreate the
    /// activity, so OnCreate is not run again for rotation.
    /// </summary>
    [Activity(Label = "My Expect AU", Icon = "@drawable/icon", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, Theme = "@android:style/Theme.Holo.Light") ]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsApplicationActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The handlers are attached before Forms.Init and LoadApplication, so exceptions
            // thrown while the app starts up are also logged.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            // Forms flags must be set before Forms.Init; setting them afterwards has no effect on
            // this run.
            global::Xamarin.Forms.Forms.SetFlags(new string[] { "CollectionView_Experimental" });
            global::Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding the result lets Plugin.Permissions complete the permission requests it is
            // waiting on.
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Wrapping the exception labels its source, and the original still appears as the
            // inner exception in ToString.
            System.Exception exception = new System.Exception("TaskScheduler_UnobservedTaskException", e.Exception);
            LogUnhandledException(exception);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed object, so the as cast yields a null inner exception when a
            // non-Exception is thrown; the log entry is still written.
            System.Exception exception = new System.Exception("CurrentDomain_UnhandledException", e.ExceptionObject as System.Exception);
            LogUnhandledException(exception);
        }

        internal static void LogUnhandledException(System.Exception exception)
        {
            try
            {
                // This is the same path that ErrorLogs and DisplayCrashReport read, so all three
                // must keep the same folder and file name.
                string errorFilePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Fatal.log");
                // The hour uses the 24-hour "HH", so 14:05 is written as 14:05.
                string errorMessage = String.Format("Time: {0:dd-MM-yyyy HH:mm:ss}\r\nError: Unhandled Exception\r\n{1}", DateTime.Now, exception.ToString());
                // WriteAllText replaces the whole file, so Fatal.log holds only the most recent
                // crash.
                File.WriteAllText(errorFilePath, errorMessage);

                // Log to Android Device Logging.
                Android.Util.Log.Error("Crash Report", errorMessage);
            }
            catch
            {
                // just suppress any error logging exceptions
            }
        }

        private void DisplayCrashReport()
        {
            // The dialog is shown only when a log file exists.
            string errorFilePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Fatal.log");

            if (!File.Exists(errorFilePath))
            {
                return;
            }

            string errorText = File.ReadAllText(errorFilePath);

            // Clear deletes the file, whereas ErrorLogs.ResetErrorLog only empties it; either way,
            // GetError returns "" afterwards.
            new AlertDialog.Builder(this)
                .SetPositiveButton("Clear", (sender, args) => { File.Delete(errorFilePath); })
                .SetNegativeButton("Close", (sender, args) => { })
                .SetMessage(errorText)
                .SetTitle("Crash Report")
                .Show();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Android.Resource.Id.Home is the Up button in the action bar.
            if (item.ItemId == Android.Resource.Id.Home)
            {

                // Any other page type, or an empty stack, gives null and falls through to the
                // default behaviour.
                ExpectContentPage topPage = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as ExpectContentPage;


                if (topPage != null && topPage.CustomBackButtonAction != null)
                {
                    topPage?.CustomBackButtonAction();
                    // When the page supplies its own action, false is returned without calling the
                    // base, so the default Up handling does not run.
                    return false;
                }
                else
                {
                    return base.OnOptionsItemSelected(item);
                }
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }

        }

        public override void OnBackPressed()
        {
            // A custom action fully replaces the default back behaviour; base.OnBackPressed runs
            // only when the top page has none.
            ExpectContentPage topPage = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as ExpectContentPage;

            if (topPage != null && topPage.CustomBackButtonAction != null)
            {
                topPage?.CustomBackButtonAction();
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
