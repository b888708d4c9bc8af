/*
 * Opens each menu page of the signed-in app and checks the records it shows from the downloaded
 * data. It also checks how the lists, detail pages, link labels and image viewer respond. Open
 * taps a menu entry and waits for its page, and Select picks a list item by position and waits for
 * the detail page. Texts reads only visible labels, found by Visible, while Cells reads each
 * templated cell, group headers included. Some tests edit data.json in the session's data folder
 * before signing in, to empty a list or remove a topic. ServerNotifications reads the notification
 * list back from the local server as raw JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Text.Json.Nodes;
using Newtonsoft.Json;
using PriviLor.ClientModels;
using PriviLor.Converters;
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.Shared;
using PriviLor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Internals;
using Xunit;

namespace PriviLor.Tests
{
    public class MenuPagesTests
    {
        [Fact]
        public void MyDetailsShowsHerRecordAndHerUnreadNotificationOnce()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                // Sign-in lands on the notification page, whose web view shows her unread
                // notification as HTML.
                var info = session.WaitForPage<InfoDetailsView>();
                Assert.Equal("<P>Holiday hours" + Environment.NewLine + "<P>The practice is closed from 24/12/2026 to 04/01/2027. For urgent care call your midwife's mobile." + Environment.NewLine, Html(session, info));
                // The probe returns null while the server's JSON still holds a null read time, and
                // a value once it has none. The phone's own copy is then awaited in the same way.
                session.WaitFor(() => ServerNotifications().Contains("\"ClientReadTime\":null") ? null : "read", "read mark on the server");
                session.WaitFor(() => new NotificationAccess().GetFirstNotification()?.ClientReadTime, "read mark on the phone");

                var page = Open<ClientInfoView>(session, ExpectConstants.Pages.ClientInfoPage);
                Assert.Contains("14 Harbour View Road, Northcote, Auckland 0627", Texts(session, page));
                Assert.Contains("Dr Sarah Patel", Texts(session, page));

                // The first toolbar item of My details pushes the notification page on top,
                // leaving two pages on the stack. The HTML expected this time has closing tags and
                // no line breaks, unlike the first showing.
                session.Run(() => ((IMenuItemController)page.ToolbarItems[0]).Activate());
                info = session.WaitForPage<InfoDetailsView>();
                Assert.Equal(2, session.Run(() => page.Navigation.NavigationStack.Count));
                Assert.Equal("<P>Holiday hours</P><P>The practice is closed from 24/12/2026 to 04/01/2027. For urgent care call your midwife's mobile.</P>", Html(session, info));
            }
        }

        [Fact]
        public void AntenatalVisitsListsHerVisitsAndOpensOne()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                Open<AntenatalListView>(session, ExpectConstants.Pages.AntenatalPage);
                var list = session.Find<ListView>("lv_Antenatal");
                // Each cell's labels are joined by spaces, here a visit's date and type, with the
                // newest visit first.
                Assert.Equal(new[] { "17/11/2026 Antenatal visit", "20/10/2026 Antenatal visit", "22/09/2026 Antenatal visit", "25/08/2026 Booking visit" }, Cells(session, list));

                // Index 0 is the newest visit, and its detail page must show each listed value
                // among its visible label texts.
                var visit = Select<PreAntenatalSingleView>(session, list, 0);
                var texts = Texts(session, visit);
                foreach (string text in new[] { "Aroha Wilson", "17/11/2026", "18", "116/74", "64.5", "LOA", "Cephalic", "5", "150", "Present", "First movements felt last week." })
                {
                    Assert.Contains(text, texts);
                }
            }
        }

        [Fact]
        public void AListPageWithNoRecordsSaysNothingToDisplay()
        {
            using (var session = new AppSession())
            {
                // MyAntenatals is emptied before sign-in, so the first download brings no visits
                // and the page's only visible label is the empty-state text.
                string file = Path.Combine(session.DataFolder, "data.json");
                var data = JsonNode.Parse(File.ReadAllText(file));
                data["Users"][0]["MyAntenatals"] = new JsonArray();
                File.WriteAllText(file, data.ToJsonString());
                session.SignIn();

                var page = Open<AntenatalListView>(session, ExpectConstants.Pages.AntenatalPage);
                Assert.Equal(new[] { "Nothing to Display" }, Texts(session, page));
            }
        }

        [Fact]
        public void TestResultsListsHerLabAndScanNotesAndOpensOne()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                Open<LabScanListView>(session, ExpectConstants.Pages.LabPage);
                var list = session.Find<ListView>("lv_LabScan");
                Assert.Equal(new[] { "24/11/2026 Anatomy scan", "08/09/2026 Dating scan", "03/09/2026 Booking bloods" }, Cells(session, list));

                // Lab and scan notes are listed newest first. The detail page's visible labels are
                // its two captions, each followed by its value.
                var note = Select<PreLabScanSingleView>(session, list, 0);
                Assert.Equal(new[] { "date", "24/11/2026 09:30 AM", "note", "Normal fetal anatomy. Posterior placenta, not low lying. Liquor normal." }, Texts(session, note));
            }
        }

        [Fact]
        public void NotesListsHerOtherNotes()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                var page = Open<NotesView>(session, ExpectConstants.Pages.NotesPage);
                // Texts is read only once the content is a ScrollView. The labels then come as
                // topic, date and text for each note, newest first.
                session.WaitFor(() => page.Content is ScrollView, "notes");
                Assert.Equal(new[]
                {
                    "Labour & Birth", "02/12/2026", "Phoned to talk about the birth plan: would like a water birth at the birthing unit, partner present.",
                    "Antenatal", "22/09/2026", "Discussed nutrition, folic acid and iodine, food safety and exercise. Information pack given."
                }, Texts(session, page));
            }
        }

        [Fact]
        public void PostnatalVisitsListsHerVisitsAndOpensOne()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                Open<PostnatalListView>(session, ExpectConstants.Pages.PostnatalPage);
                var list = session.Find<ListView>("lv_Postnatal");
                // Here each cell joins date, summary and place, and index 2 picks the oldest
                // visit.
                Assert.Equal(new[] { "08/04/2024 6 weeks: discharged to Well Child provider Clinic", "12/03/2024 Day 10: back to birth weight, mum well Home", "05/03/2024 Day 3: feeding well, baby 3.32 kg Home" }, Cells(session, list));

                var visit = Select<PrePostnatalSingleView>(session, list, 2);
                var texts = Texts(session, visit);
                foreach (string text in new[] { "Aroha Wilson", "05/03/2024", "Day 3: feeding well, baby 3.32 kg", "Home", "02/03/2024" })
                {
                    Assert.Contains(text, texts);
                }
            }
        }

        [Fact]
        public void CarePlansGroupsHerTopicsAndOpensTheLinkInAComment()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                Open<CarePlansView>(session, ExpectConstants.Pages.CarePlanPage);
                var list = session.Find<ListView>("listView");
                // With grouping on, Cells gives each topic header before its plan. A plan whose
                // first label is empty starts with a space after joining, as the last entry does.
                Assert.Equal(new[]
                {
                    "Infant feeding", "17/11/2026 Breastfed her first baby for 9 months; wants to do the same. Lactation support at https://www.example.org/feeding",
                    "Place of birth", "22/09/2026 Plans to give birth at the primary birthing unit. Transfer to hospital explained.",
                    "Vitamin K", " To be discussed at the 28 week visit."
                }, Cells(session, list));

                // GetGroup(0)[0] is the first plan's cell under its header. Its LinksLabel has
                // split the comment into spans, and span 1 is the web address.
                var cell = session.Run(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGroup(0)[0]);
                var comment = session.Run(() => AppSession.All(((ViewCell)cell).View).OfType<LinksLabel>().Single());
                session.Run(() => { Span link = comment.FormattedText.Spans[1]; ((TapGestureRecognizer)link.GestureRecognizers[0]).SendTapped(comment); });
                Assert.Equal("https://www.example.org/feeding", FormsApplicationActivity.OpenedUris.Single().OriginalString);

                // The list recycles the cell for another care plan; the label follows its binding.
                session.Run(() => cell.BindingContext = ((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGroup(1)[0].BindingContext);
                // After rebinding, the label's formatted text is rebuilt from the second plan's
                // comment.
                Assert.Equal("Plans to give birth at the primary birthing unit. Transfer to hospital explained.", session.Run(() => comment.FormattedText.ToString()));
            }
        }

        [Fact]
        public void ACarePlanWithNoTopicIsListedUnderAnEmptyHeading()
        {
            using (var session = new AppSession())
            {
                string file = Path.Combine(session.DataFolder, "data.json");
                JsonNode data = JsonNode.Parse(File.ReadAllText(file));
                // Setting the third care plan's Description to null before sign-in leaves its
                // header empty. Cells yields header, plan, header, plan, header, plan, so Skip(4)
                // leaves that empty header and its plan.
                data["Users"][0]["MyCarePlans"][2]["Description"] = null;
                File.WriteAllText(file, data.ToJsonString());
                session.SignIn();
                Open<CarePlansView>(session, ExpectConstants.Pages.CarePlanPage);
                Assert.Equal(new[] { "", " To be discussed at the 28 week visit." }, Cells(session, session.Find<ListView>("listView")).Skip(4));
            }
        }

        [Fact]
        public void ALinksLabelLinksEachWebAddressButNotTheStopAfterIt()
        {
            using (var session = new AppSession())
            {
                session.Start();
                // The label is built inside session.Run, and setting Text splits it into plain and
                // link spans.
                var label = session.Run(() => new LinksLabel { Text = "See www.example.org/a, or https://example.org/b." });
                // A link ends before the closing stop, so the stop falls into its own plain span.
                Assert.Equal(new[] { "See ", "www.example.org/a", ", or ", "https://example.org/b", "." }, label.FormattedText.Spans.Select(span => span.Text));
                session.Run(() => { Span link = label.FormattedText.Spans[1]; ((TapGestureRecognizer)link.GestureRecognizers[0]).SendTapped(label); });
                Assert.Equal("http://www.example.org/a", FormsApplicationActivity.OpenedUris.Single().OriginalString);
                // Plain spans such as span 2 get no tap recognizer.
                Assert.Empty(label.FormattedText.Spans[2].GestureRecognizers);
            }
        }

        [Fact]
        public void AttachmentsListsHerFilesAndShowsTheImageWhichZoomsByPinching()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                Open<AttachmentsList>(session, ExpectConstants.Pages.AttachmentListPage);
                var list = session.Find<ListView>("lv_Attachments");
                // Attachment cells join title and date-time. Index 0 is an image and the second
                // attachment is not.
                Assert.Equal(new[] { "Anatomy scan image 11/24/2026 09:30:00", "Referral letter 09/03/2026 15:00:00" }, Cells(session, list));

                Select<AttachmentsView>(session, list, 0);
                var image = session.Find<Image>("image");
                // The image's source is awaited and then read as a stream, and its bytes must
                // equal attachment.png in the data folder.
                var source = (StreamImageSource)session.WaitFor(() => image.Source, "image");
                var stream = new MemoryStream();
                session.Run(() => source.Stream(CancellationToken.None).Result.CopyTo(stream));
                Assert.Equal(File.ReadAllBytes(Path.Combine(session.DataFolder, "attachment.png")), stream.ToArray());

                var container = session.Run(() => (PinchToZoomContainer)image.Parent);
                // A phone lays the page out; here the container and its image are given their size.
                session.Run(() => { container.Layout(new Rectangle(0, 0, 300, 400)); image.Layout(container.Bounds); });
                // The pinched point stays where it is; the next pinch goes on from the zoom.
                Pinch(session, container, new Point(0.25, 0.5), 2);
                // Worked through: in the 300 by 400 area, the relative point 0.25, 0.5 sits at 75,
                // 200. Doubling moves it to 150, 400, so translations of -75 and -200 bring it
                // back.
                Assert.Equal((2, -75, -200), session.Run(() => (image.Scale, image.TranslationX, image.TranslationY)));
                // The next pinch multiplies the current zoom: 2 times 1.5 gives 3.
                Pinch(session, container, new Point(0.5, 0.5), 1.5);
                Assert.Equal(3, session.Run(() => image.Scale));
                // A pinch by 0.2 would take the zoom to 0.6, below 1, yet it ends with the image
                // at scale 1 and no offset.
                Pinch(session, container, new Point(0.5, 0.5), 0.2);
                Assert.Equal((1, 0, 0), session.Run(() => (image.Scale, image.TranslationX, image.TranslationY)));
            }
        }

        [Fact]
        public void AnAttachmentThatIsNoImageIsRefused()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                Open<AttachmentsList>(session, ExpectConstants.Pages.AttachmentListPage);
                var list = session.Find<ListView>("lv_Attachments");
                // The second attachment is not an image. Selecting it shows the invalid-image
                // alert and leaves the list as the current page.
                session.Run(() => list.SelectedItem = ((IEnumerable)list.ItemsSource).Cast<object>().ElementAt(1));
                session.WaitForAlert("INVALID IMAGE");
                session.WaitForPage<AttachmentsList>();
            }
        }

        private static void Pinch(AppSession session, View container, Point origin, double scale)
        {
            session.Run(() =>
            {
                // The container's first gesture recognizer must be the pinch one. Each call sends
                // a whole gesture at the same origin: start, one update at the given scale, then
                // end.
                var pinch = (PinchGestureRecognizer)container.GestureRecognizers[0];
                pinch.SendPinchStarted(container, origin);
                pinch.SendPinch(container, scale, origin);
                pinch.SendPinchEnded(container);
            });
        }

        /// <summary>Taps the menu item and waits for its page.</summary>
        private static T Open<T>(AppSession session, ExpectConstants.Pages page) where T : Page
        {
            session.Menu(page);
            return session.WaitForPage<T>();
        }

        private static T Select<T>(AppSession session, ListView list, int index) where T : Page
        {
            // Items are counted in ItemsSource order, and ElementAt throws if the index is past
            // the end.
            session.Run(() => list.SelectedItem = ((IEnumerable)list.ItemsSource).Cast<object>().ElementAt(index));
            return session.WaitForPage<T>();
        }

        /// <summary>The texts of the labels the element shows.</summary>
        private static List<string> Texts(AppSession session, Element element)
        {
            // Only labels on visible branches are returned, in tree order, so hidden labels or
            // hidden lists add nothing.
            return session.Run(() => Visible(element).OfType<Label>().Select(label => label.Text).ToList());
        }

        private static IEnumerable<Element> Visible(Element element)
        {
            // An invisible VisualElement ends the walk for its whole subtree, so visible children
            // under a hidden parent are skipped too. Elements that are not visual are always
            // walked.
            if (element is VisualElement view && !view.IsVisible)
            {
                yield break;
            }
            yield return element;
            // Children come from LogicalChildren, depth first, with each element yielded before
            // its descendants.
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                foreach (Element descendant in Visible(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>The labels of each cell the list shows, a cell's texts joined by spaces.</summary>
        private static List<string> Cells(AppSession session, ListView list)
        {
            return session.Run(() =>
            {
                var cells = new List<string>();
                // With grouping on, Count is the number of groups, and each group is read as its
                // header content followed by its items.
                var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                for (int i = 0; i < items.Count; i++)
                {
                    var group = list.IsGroupingEnabled ? items.GetGroup(i) : null;
                    foreach (Cell cell in group == null ? new[] { items[i] } : new[] { group.HeaderContent }.Concat(Enumerable.Range(0, group.Count).Select(j => group[j])))
                    {
                        // A label's formatted text is used when set and its Text otherwise, which
                        // is how a LinksLabel's spans are read back.
                        cells.Add(string.Join(" ", AppSession.All(((ViewCell)cell).View).OfType<Label>().Select(label => label.FormattedText?.ToString() ?? label.Text)));
                    }
                }
                return cells;
            });
        }

        private static string Html(AppSession session, InfoDetailsView page)
        {
            // The web view's source must be an HtmlWebViewSource, and its raw Html is compared,
            // markup included.
            return session.Run(() => ((HtmlWebViewSource)page.FindByName<WebView>("myWebView").Source).Html);
        }

        /// <summary>Her notifications as the server has them now.</summary>
        private static string ServerNotifications()
        {
            var client = new HttpClient();
            // Uses the signed-in token from Settings.GeneralSettings and the port from
            // PRIVILOR_SERVER_PORT. It returns the raw JSON so that callers can search it as text.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings).access_token);
            return client.GetStringAsync("http://127.0.0.1:" + Environment.GetEnvironmentVariable("PRIVILOR_SERVER_PORT") + "/api/MyNotifications").Result;
        }
    }
}
