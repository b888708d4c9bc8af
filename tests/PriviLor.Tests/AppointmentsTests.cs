/*
 * Drives the signed-in app through its appointments list and appointment editor, and checks what
 * they show, store and post. Each test opens an AppSession and reaches the list through
 * OpenAppointments. It then works the views only through session.Run, Find and the wait helpers.
 * Select and ShowDay move between days and into the editor, and WaitForNotes waits for the list's
 * contents by their notes. Stored and ServerAppointment read the same appointment back from the
 * phone's table and from the local server. Editing data.json in the session's data folder changes
 * what the next sync downloads.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text.Json.Nodes;
using Newtonsoft.Json;
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.Views;
using Xamarin.Forms;
using Xunit;

namespace PriviLor.Tests
{
    public class AppointmentsTests
    {
        [Fact]
        public void TheListShowsTheDownloadedAppointmentsNewestFirstAndNothingToDisplayWhenThereAreNone()
        {
            using (var session = new AppSession())
            {
                OpenAppointments(session);
                // Date, time and type of each row as its template shows them.
                Assert.Equal(new[] { "12/01/2027 09:00 Lab test", "15/12/2026 10:00 Antenatal visit", "17/11/2026 10:00 Antenatal visit", "20/10/2026 10:00 Antenatal visit" },
                    session.Run(() => Rows(session.Find<ListView>("lv_Appointments"))));
                Assert.False(session.Run(() => session.Find<Label>("lbNothingToDisplay").IsVisible));

                // Emptying the first user's MyAppointments in data.json and syncing again leads to
                // the empty state: the list hides and the nothing-to-display label takes its
                // place.
                string file = Path.Combine(session.DataFolder, "data.json");
                JsonNode data = JsonNode.Parse(File.ReadAllText(file));
                data["Users"][0]["MyAppointments"] = new JsonArray();
                File.WriteAllText(file, data.ToJsonString());
                // The page is reopened only after the sync's completion alert, so it loads from
                // the synced data and not from the rows shown before.
                session.Menu(ExpectConstants.Pages.SyncPage);
                session.WaitForAlert("Sync completed");
                session.Menu(ExpectConstants.Pages.AppointmentsPage);
                session.WaitForPage<AppointmentsView>();
                Assert.True(session.Run(() => session.Find<Label>("lbNothingToDisplay").IsVisible && !session.Find<ListView>("lv_Appointments").IsVisible));
            }
        }

        [Fact]
        public void TheDatePickerPreviousNextAndMyAllReloadTheDaysAppointments()
        {
            using (var session = new AppSession())
            {
                OpenAppointments(session);
                // From a day with one appointment, > moves the picker one day on to a day with
                // none, and < returns and reloads it. After each step the test checks the date and
                // whether the list or the empty label is visible.
                ShowDay(session, new DateTime(2026, 12, 15), "22 week check");
                session.ClickText(">");
                WaitForNotes(session);
                Assert.Equal(new DateTime(2026, 12, 16), session.Run(() => session.Find<DatePicker>("datePick").Date));
                Assert.True(session.Run(() => session.Find<Label>("lbNothingToDisplay").IsVisible && !session.Find<ListView>("lv_Appointments").IsVisible));
                session.ClickText("<");
                WaitForNotes(session, "22 week check");
                Assert.True(session.Run(() => !session.Find<Label>("lbNothingToDisplay").IsVisible && session.Find<ListView>("lv_Appointments").IsVisible));

                // Her own midwife is not on the phone, so "My" lists the day as it is.
                session.Click("btnMyAll");
                // The click flips the button's text to My, and the day's list is then awaited
                // again, unchanged.
                Assert.Equal("My", session.Run(() => session.Find<Button>("btnMyAll").Text));
                WaitForNotes(session, "22 week check");
            }
        }

        [Fact]
        public void SelectingAnAppointmentOpensItInTheEditor()
        {
            using (var session = new AppSession())
            {
                OpenAppointments(session);
                // 904 is the appointment in the list's first row. Its editor carries its client,
                // date, start and end time, and notes. The two times are read in the order the
                // page holds its TimePickers.
                ComposeAppointment page = Select(session, 904);
                Assert.Equal("Jane Client", session.Run(() => page.FindByName<Entry>("textClientName").Text));
                Assert.Equal(new DateTime(2027, 1, 12), session.Run(() => AppSession.All(page).OfType<DatePicker>().Single().Date));
                Assert.Equal(new[] { new TimeSpan(9, 0, 0), new TimeSpan(10, 0, 0) }, session.Run(() => AppSession.All(page).OfType<TimePicker>().Select(t => t.Time).ToArray()));
                Assert.Equal("Glucose tolerance test, fasting from midnight", session.Run(() => AppSession.All(page).OfType<Editor>().Single().Text));
            }
        }

        [Fact]
        public void FocusingTheClientFieldPicksAClientFromTheFilteredList()
        {
            using (var session = new AppSession())
            {
                OpenAppointments(session);
                ComposeAppointment page = Select(session, 903);
                // Focusing the client entry as a renderer would report it pushes the client picker
                // page, whose list at first holds a single client.
                session.Run(() => Focus(page.FindByName<Entry>("textClientName")));
                var clients = session.WaitForPage<EnterAppointmentClientView>();
                ListView list = session.Find<ListView>("clientListView");
                Assert.Equal(new[] { "Jane Client" }, session.Run(() => Items<Av_Client>(list).Select(c => c.FullName).ToArray()));
                // Typing a name that matches no client empties the list. Typing part of her name
                // leaves exactly one, which Single requires before that client is selected.
                session.Type("textClientName", "Tom");
                Assert.Empty(session.Run(() => Items<Av_Client>(list).ToArray()));
                session.Type("textClientName", "cli");
                session.Run(() => list.SelectedItem = Items<Av_Client>(list).Single());
                Assert.Equal("Jane Client", session.Run(() => clients.FindByName<Entry>("textClientName").Text));

                // Save returns to the editor, whose client entry now has the chosen Av_Client as
                // its binding context. The ID is therefore read from the picked client, not from
                // the typed text.
                Tap(session, clients, "Save");
                session.WaitForPage<ComposeAppointment>();
                Assert.Equal("Jane Client", session.Run(() => page.FindByName<Entry>("textClientName").Text));
                Assert.Equal(2041, session.Run(() => ((Av_Client)page.FindByName<Entry>("textClientName").BindingContext).ClientID));
            }
        }

        [Fact]
        public void CancelPostsTheCancelledAppointmentAndWithoutNetworkKeepsItLocal()
        {
            using (var session = new AppSession())
            {
                OpenAppointments(session);
                // 903 is cancelled while online. After the confirm alert the day's list empties
                // and the server's copy turns Cancelled. The local row is cancelled but not marked
                // Local.
                ShowDay(session, new DateTime(2026, 12, 15), "22 week check");
                ComposeAppointment page = Select(session, 903);
                Tap(session, page, "Cancel");
                session.WaitForAlert("Cancel appointment?");
                session.WaitForPage<AppointmentsView>();
                WaitForNotes(session);
                session.WaitFor(() => (bool)ServerAppointment(903)["Cancelled"], "the posted cancel");
                Av_Appointment stored = Stored(903);
                Assert.True(stored.Cancelled && !stored.Local);

                // With the connectivity switch set offline, cancelling 904 changes only the phone.
                // The row is stored Cancelled and Local, while the server still returns it
                // uncancelled.
                Android.Net.ConnectivityManager.Offline = true;
                ShowDay(session, new DateTime(2027, 1, 12), "Glucose tolerance test, fasting from midnight");
                page = Select(session, 904);
                Tap(session, page, "Cancel");
                session.WaitForPage<AppointmentsView>();
                WaitForNotes(session);
                // Stored returns null while no row exists, so the null-conditional lets the probe
                // run before the row is written.
                session.WaitFor(() => Stored(904)?.Local, "the local cancel");
                Assert.True(Stored(904).Cancelled);
                Assert.False((bool)ServerAppointment(904)["Cancelled"]);
            }
        }

        [Fact]
        public void SaveAsksForAClientAndThenForATypeWhichTheDownloadsNeverFill()
        {
            using (var session = new AppSession())
            {
                OpenAppointments(session);
                ComposeAppointment page = Select(session, 903);
                // The notes are changed first. When Save stops, the unchanged notes on the phone
                // and on the server show that nothing was written.
                session.Run(() => AppSession.All(page).OfType<Editor>().Single().Text = "Bring the birth plan");
                session.Run(() => page.FindByName<Entry>("textClientName").Text = "");
                // With the client cleared, Save stops at the client check. With the client
                // restored, it stops at the type check, and the editor is still the current page
                // afterwards.
                Tap(session, page, "Save");
                session.WaitForAlert("Please select a client.");

                session.Run(() => page.FindByName<Entry>("textClientName").Text = "Jane Client");
                Tap(session, page, "Save");
                session.WaitForAlert("Please select an appointment type.");
                Assert.Same(page, session.Page);
                Assert.Equal("22 week check", Stored(903).Notes);
                Assert.Equal("22 week check", (string)ServerAppointment(903)["Notes"]);
            }
        }

        private static void OpenAppointments(AppSession session)
        {
            session.SignIn();
            session.Menu(ExpectConstants.Pages.AppointmentsPage);
            session.WaitForPage<AppointmentsView>();
        }

        /// <summary>Selects the appointment in the list shown and waits for its editor.</summary>
        private static ComposeAppointment Select(AppSession session, int id)
        {
            // Single throws unless exactly one listed appointment has the ID, so the appointment
            // must be on the day the list shows.
            session.Run(() => { ListView list = session.Find<ListView>("lv_Appointments"); list.SelectedItem = Items<Av_Appointment>(list).Single(a => a.ID == id); });
            var page = session.WaitForPage<ComposeAppointment>();
            // Tap looks up toolbar items by their text, so this waits until the editor lists a
            // Cancel item before any test taps it.
            session.WaitFor(() => page.ToolbarItems.Any(t => t.Text == "Cancel"), "the Cancel button");
            return page;
        }

        private static void ShowDay(AppSession session, DateTime day, params string[] notes)
        {
            // The picker opens on today and setting the date it shows raises no DateSelected, so
            // on that day it first steps to the next, which holds no appointments.
            if (session.Run(() => session.Find<DatePicker>("datePick").Date == day))
                ShowDay(session, day.AddDays(1));
            // Setting a date other than the shown one is what makes the page reload. The list is
            // then awaited until its notes match, in order.
            session.Run(() => session.Find<DatePicker>("datePick").Date = day);
            WaitForNotes(session, notes);
        }

        private static void WaitForNotes(AppSession session, params string[] notes)
        {
            // SequenceEqual compares the notes in list order. With no notes given, it waits for an
            // empty list, as after a cancel or on an empty day.
            session.WaitFor(() => Items<Av_Appointment>(session.Find<ListView>("lv_Appointments")).Select(a => a.Notes).SequenceEqual(notes), "the list " + string.Join(", ", notes));
        }

        private static T[] Items<T>(ListView list)
        {
            // ItemsSource is read through the non-generic IEnumerable and copied into an array, so
            // the caller gets the contents at that moment. A null source makes Cast throw.
            return ((IEnumerable)list.ItemsSource).Cast<T>().ToArray();
        }

        /// <summary>The texts of each row's first three labels, as the list template shows them.</summary>
        private static string[] Rows(ListView list)
        {
            return Items<Av_Appointment>(list).Select(appointment =>
            {
                // A fresh cell is created from the list's template and bound to each appointment,
                // so the texts come from the template's bindings, not from the list's own cells.
                var cell = (ViewCell)list.ItemTemplate.CreateContent();
                cell.BindingContext = appointment;
                // Labels are taken in template order, and the first three are date, time and type
                // joined by spaces, as in the expected "12/01/2027 09:00 Lab test".
                return string.Join(" ", AppSession.All(cell.View).OfType<Label>().Take(3).Select(l => l.Text));
            }).ToArray();
        }

        private static void Tap(AppSession session, Page page, string text)
        {
            // First throws when the page has no toolbar item with this text. Activate runs the
            // item as a tap on it would.
            session.Run(() => ((IMenuItemController)page.ToolbarItems.First(t => t.Text == text)).Activate());
        }

        /// <summary>Focuses the entry as a renderer reports it.</summary>
        private static void Focus(VisualElement element)
        {
            // IsFocused has no public setter, so the key is fetched by reflection from
            // VisualElement's static field. It is then set through the renderer path, which raises
            // the element's Focused event as a real focus does.
            var key = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ((IVisualElementController)element).SetValueFromRenderer(key, true);
        }

        private static Av_Appointment Stored(int id)
        {
            using (var access = new AppointmentAccess())
            {
                // Each call opens and disposes its own AppointmentAccess, and returns null when
                // the table has no row with the ID.
                return access._sqlconnection.Table<Av_Appointment>().FirstOrDefault(a => a.ID == id);
            }
        }

        /// <summary>The appointment as the server replacement now serves it.</summary>
        private static JsonNode ServerAppointment(int id)
        {
            using (var http = new HttpClient())
            {
                // The bearer token is the access_token of the AuthToken kept in
                // Settings.GeneralSettings, so this needs a session that has signed in.
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings).access_token);
                // The port comes from the PRIVILOR_SERVER_PORT environment variable. Result blocks
                // until the whole list arrives, and First throws when no appointment has the ID.
                string body = http.GetStringAsync("http://127.0.0.1:" + Environment.GetEnvironmentVariable("PRIVILOR_SERVER_PORT") + "/api/MyAppointments").Result;
                return JsonNode.Parse(body).AsArray().First(a => (int)a["ID"] == id);
            }
        }
    }
}
