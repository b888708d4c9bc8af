// Stands in for Xamarin.Forms.Platform.Android (FormsApplicationActivity), which no registry here serves.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Hosts a Xamarin.Forms application as the Android platform does: shows its pages (and makes
    /// the renderers of their elements), answers their alerts as a user who accepts, and passes
    /// on the back button and the lifecycle.
    /// </summary>
    public class FormsApplicationActivity : Activity
    {
        /// <summary>Every alert, action sheet and prompt shown, with the answer given.</summary>
        public static readonly List<(string Title, string Message, string Answer)> Alerts = new List<(string Title, string Message, string Answer)>();

        /// <summary>Every URI the app asked another app to open.</summary>
        public static readonly List<Uri> OpenedUris = new List<Uri>();

        /// <summary>Set by a test to answer alerts otherwise; by default the Accept button is tapped.</summary>
        public static Func<AlertArguments, bool> AlertAnswer;

        /// <summary>Set by a test to answer action sheets otherwise; by default the first action is tapped.</summary>
        public static Func<ActionSheetArguments, string> ActionSheetAnswer;

        /// <summary>Set by a test to answer prompts otherwise; by default the initial value is accepted.</summary>
        public static Func<PromptArguments, string> PromptAnswer;

        private Application m_application;
        private List<Page> m_shown = new List<Page>();
        private readonly HashSet<Page> m_hooked = new HashSet<Page>();
        private bool m_showing;
        private bool m_showAgain;

        // MessagingCenter holds its subscribers weakly; this one lives as long as the process.
        private static readonly object m_alertSubscriber = new object();

        static FormsApplicationActivity()
        {
            SubscribeAlerts();
        }

        /// <summary>The page the user sees.</summary>
        public Page CurrentPage { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
            m_application = application;
            application.PropertyChanged += OnPagePropertyChanged;
            application.ModalPushed += (sender, e) => ShowPages();
            application.ModalPopped += (sender, e) => ShowPages();
            // Android starts the app (onStart) before the page is drawn and appears.
            application.SendStart();
            ShowPages();
        }

        /// <summary>The app goes to the background.</summary>
        public void Sleep()
        {
            Invoke(() => m_application.SendSleep());
        }

        /// <summary>The app comes back to the foreground.</summary>
        public void Resume()
        {
            Invoke(() => m_application.SendResume());
        }

        public override void OnBackPressed()
        {
            GoBack();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != global::Android.Resource.Id.Home)
            {
                return false;
            }
            GoBack();
            return true;
        }

        internal static void RecordAlert(string title, string message, string answer)
        {
            Console.WriteLine("Alert: " + title + " | " + message + " -> " + answer);
            Alerts.Add((title, message, answer));
        }

        private static void SubscribeAlerts()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(m_alertSubscriber, Page.AlertSignalName, (page, args) =>
            {
                bool accept = AlertAnswer != null ? AlertAnswer(args) : args.Accept != null;
                RecordAlert(args.Title, args.Message, accept ? args.Accept : args.Cancel);
                args.SetResult(accept);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(m_alertSubscriber, Page.ActionSheetSignalName, (page, args) =>
            {
                string answer = ActionSheetAnswer != null ? ActionSheetAnswer(args) : args.Buttons?.FirstOrDefault() ?? args.Destruction ?? args.Cancel;
                RecordAlert(args.Title, string.Join(", ", args.Buttons ?? Enumerable.Empty<string>()), answer);
                args.SetResult(answer);
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(m_alertSubscriber, Page.PromptSignalName, (page, args) =>
            {
                string answer = PromptAnswer != null ? PromptAnswer(args) : args.InitialValue ?? "";
                RecordAlert(args.Title, args.Message, answer);
                args.SetResult(answer);
            });
        }

        /// <summary>The top modal page, else the main page: the page that gets the back button first.</summary>
        private Page RootPage()
        {
            IReadOnlyList<Page> modals = m_application.MainPage.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : m_application.MainPage;
        }

        private void GoBack()
        {
            if (RootPage().SendBackButtonPressed())
            {
                return;
            }
            NavigationPage navigationPage = m_shown.OfType<NavigationPage>().LastOrDefault(page => page.StackDepth > 1);
            if (navigationPage != null)
            {
                navigationPage.PopAsync();
            }
            else if (m_application.MainPage.Navigation.ModalStack.Count > 0)
            {
                m_application.MainPage.Navigation.PopModalAsync();
            }
        }

        private void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MainPage")
            {
                // Android starts a new page tree for a new main page, so the modal pages go.
                bool showing = m_showing;
                m_showing = true;
                while (m_application.MainPage.Navigation.ModalStack.Count > 0)
                {
                    m_application.MainPage.Navigation.PopModalAsync(false);
                }
                m_showing = showing;
                ShowPages();
            }
            else if (e.PropertyName == "CurrentPage" || e.PropertyName == "Detail" || e.PropertyName == "Flyout")
            {
                ShowPages();
            }
        }

        /// <summary>
        /// Brings what is drawn up to date with the application's pages: pages that went away
        /// disappear; shown pages are platform-enabled, get renderers for their elements and appear.
        /// </summary>
        private void ShowPages()
        {
            if (!MainLooper.IsMainThread)
            {
                MainLooper.Enqueue(ShowPages);
                return;
            }
            if (m_showing)
            {
                m_showAgain = true;
                return;
            }
            m_showing = true;
            try
            {
                do
                {
                    m_showAgain = false;
                    ShowPagesOnce();
                }
                while (m_showAgain);
            }
            finally
            {
                m_showing = false;
            }
        }

        private void ShowPagesOnce()
        {
            List<Page> shown = new List<Page>();
            Page top = AddShown(RootPage(), shown);
            List<Page> previous = m_shown;
            m_shown = shown;
            for (int i = previous.Count - 1; i >= 0; i--)
            {
                if (!shown.Contains(previous[i]))
                {
                    ((IPageController)previous[i]).SendDisappearing();
                }
            }
            if (top != CurrentPage)
            {
                CurrentPage = top;
                Console.WriteLine("Page shown: " + top.GetType().Name + " (" + top.Title + ")");
            }
            foreach (Page page in shown)
            {
                if (m_hooked.Add(page))
                {
                    page.PropertyChanged += OnPagePropertyChanged;
                    page.DescendantAdded += (sender, e) => CreateRenderers(e.Element);
                }
                ((IVisualElementController)page).IsPlatformEnabled = true;
                CreateRenderers(page);
            }
            foreach (Page page in shown)
            {
                if (!previous.Contains(page))
                {
                    ((IPageController)page).SendAppearing();
                }
            }
        }

        /// <summary>Adds the page and the pages drawn inside it; returns the one the user sees.</summary>
        private static Page AddShown(Page page, List<Page> shown)
        {
            shown.Add(page);
            if (page is FlyoutPage flyoutPage)
            {
                AddShown(flyoutPage.Flyout, shown);
                return AddShown(flyoutPage.Detail, shown);
            }
            if (page is IPageContainer<Page> container && container.CurrentPage != null)
            {
                return AddShown(container.CurrentPage, shown);
            }
            return page;
        }

        private static void CreateRenderers(Element element)
        {
            if (element is VisualElement visualElement)
            {
                Platform.CreateRenderer(visualElement);
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                if (!(child is Page))
                {
                    CreateRenderers(child);
                }
            }
        }
    }
}
