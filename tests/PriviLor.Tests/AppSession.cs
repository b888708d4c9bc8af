using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Microsoft.AspNetCore.Builder;
using PriviLor.Droid;
using PriviLor.Interface;
using PriviLor.Server;
using PriviLor.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PriviLor.Tests
{
    /// <summary>
    /// One run of the app as a user has it: a fresh phone (HOME), the server replacement on a free
    /// loopback port, and the app started through MainActivity on the Android stand-in.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const string UserName = "jane.client";
        public const string Password = "Mother2026!";

        private static readonly string s_home = Directory.CreateTempSubdirectory("privilor-home").FullName;

        public readonly string DataFolder;
        private readonly WebApplication m_server;
        public MainActivity Activity { get; private set; }

        static AppSession()
        {
            Environment.SetEnvironmentVariable("HOME", s_home);
            Environment.SetEnvironmentVariable("PRIVILOR_SERVER_PROTOCOL", "http");
            Environment.SetEnvironmentVariable("PRIVILOR_SERVER_HOST", "127.0.0.1");
            Android.OS.Process.Kill = pid => { };
        }

        public AppSession()
        {
            // The database connection the app shares is closed, as the end of its process would.
            CloseDatabase();
            foreach (string folder in Directory.GetDirectories(s_home))
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                    // The last run's app may still be writing there; its work ends shortly.
                    Thread.Sleep(500);
                    Directory.Delete(folder, true);
                }
            }
            // Closed again: a last write of the last run's app may have opened it on the old file.
            CloseDatabase();
            FormsApplicationActivity.Alerts.Clear();
            FormsApplicationActivity.OpenedUris.Clear();
            FormsApplicationActivity.AlertAnswer = null;
            Android.Net.ConnectivityManager.Offline = false;
            Android.OS.Process.KillRequests.Clear();
            Plugin.Permissions.PermissionsImplementation.Current.Answer = Plugin.Permissions.Abstractions.PermissionStatus.Granted;

            DataFolder = Directory.CreateTempSubdirectory("privilor-server").FullName;
            string shipped = Path.Combine(AppContext.BaseDirectory, "data");
            foreach (string file in Directory.GetFiles(shipped))
            {
                File.Copy(file, Path.Combine(DataFolder, Path.GetFileName(file)));
            }
            m_server = PracticeServer.Start(0, DataFolder);
            Environment.SetEnvironmentVariable("PRIVILOR_SERVER_PORT", new Uri(m_server.Urls.First()).Port.ToString());
        }

        private static void CloseDatabase()
        {
            if (Xamarin.Forms.Application.Current != null)
            {
                DependencyService.Get<IExpectSqlService>().GetAsyncConnection().CloseAsync().Wait();
            }
        }

        /// <summary>Opens the app, as tapping its icon does.</summary>
        public void Start()
        {
            Activity = (MainActivity)Android.App.Activity.Start(typeof(MainActivity));
        }

        /// <summary>Runs on the app's main thread.</summary>
        public T Run<T>(Func<T> func)
        {
            return Android.App.Activity.Invoke(func);
        }

        public void Run(Action action)
        {
            Android.App.Activity.Invoke(action);
        }

        public Page Page
        {
            get { return Run(() => Activity.CurrentPage); }
        }

        /// <summary>Waits until the shown page is a T, and returns it.</summary>
        public T WaitForPage<T>() where T : Page
        {
            return (T)WaitFor(() => Activity.CurrentPage as T, typeof(T).Name);
        }

        /// <summary>Waits until the check, run on the main thread, gives a value.</summary>
        public object WaitFor(Func<object> check, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (true)
            {
                object result = Run(() => { object value = check(); return value is bool b && !b ? null : value; });
                if (result != null)
                {
                    return result;
                }
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("Waited for " + what + "; shown: " + Page?.GetType().Name + " " + Run(() => Activity.CurrentPage.FindByName<Label>("prompt")?.Text));
                }
                Thread.Sleep(50);
            }
        }

        public void WaitForAlert(string message)
        {
            WaitFor(() => FormsApplicationActivity.Alerts.Any(a => a.Title == message || a.Message == message), "alert " + message);
        }

        public T Find<T>(string name) where T : Element
        {
            return Run(() => Activity.CurrentPage.FindByName<T>(name));
        }

        public void Type(string name, string text)
        {
            Run(() => Activity.CurrentPage.FindByName<Entry>(name).Text = text);
        }

        public void Click(string name)
        {
            Run(() => ((IButtonController)Activity.CurrentPage.FindByName<Button>(name)).SendClicked());
        }

        public void ClickText(string text)
        {
            Run(() => ((IButtonController)All(Activity.CurrentPage).OfType<Button>().First(b => b.Text == text)).SendClicked());
        }

        /// <summary>The element and everything on it.</summary>
        public static IEnumerable<Element> All(Element element)
        {
            yield return element;
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                foreach (Element descendant in All(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>Waits until the page's prompt label says the text.</summary>
        public void WaitForPrompt(string text)
        {
            WaitFor(() => Activity.CurrentPage.FindByName<Label>("prompt").Text == text, "prompt " + text);
        }

        /// <summary>The security code the server last "e-mailed".</summary>
        public string LastCode()
        {
            string line = File.ReadAllLines(Path.Combine(DataFolder, "outbox.txt")).Last();
            return line.Substring(line.LastIndexOf(' ') + 1);
        }

        /// <summary>Signs in as the data file's client, as a user does, and waits for the menu's page.</summary>
        public void SignIn(bool start = true)
        {
            if (start)
            {
                Start();
            }
            WaitForPage<Pages.LoginPage>();
            Type("username", UserName);
            Type("password", Password);
            ClickText("Login");
            WaitForPage<Pages.SecurityCodeVerificationPage>();
            Type("SecurityCode", LastCode());
            ClickText("Verify");
            WaitForMasterPage();
        }

        /// <summary>Taps the menu item that opens the page.</summary>
        internal void Menu(ExpectConstants.Pages page)
        {
            Pages.MasterPage master = WaitForMasterPage();
            Run(() =>
            {
                ListView list = ((Views.MenuView)master.Master).ListView;
                list.SelectedItem = ((IEnumerable<ClientModels.ExpectMenuItem>)list.ItemsSource).First(item => item.Id == (int)page);
            });
        }

        /// <summary>Waits for the menu's page, over the sign-in pages or as the main page.</summary>
        public Pages.MasterPage WaitForMasterPage()
        {
            return (Pages.MasterPage)WaitFor(() => Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() as Pages.MasterPage ?? Xamarin.Forms.Application.Current.MainPage as Pages.MasterPage, "MasterPage");
        }

        public void Dispose()
        {
            m_server.StopAsync().Wait();
            Directory.Delete(DataFolder, true);
        }
    }
}
