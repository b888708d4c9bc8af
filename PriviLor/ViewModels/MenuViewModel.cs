/*
 * Builds the side menu's fixed list of entries, each pairing a label with a page id from the Pages
 * enum, cast to int, and an icon from Icons. The collection is filled once in the constructor and
 * nothing here changes it later, so a bound list shows all eleven entries.
 */
using PriviLor.ClientModels;
using System.Collections.ObjectModel;
using static PriviLor.Shared.ExpectConstants;

namespace PriviLor.ViewModels
{
    class MenuViewModel : BaseViewModel
    {

        /// <summary>
        /// An ObservableCollection, so any entry added after binding also notifies the bound view.
        /// </summary>
        public ObservableCollection<ExpectMenuItem> MenuItems { set; get; }
        public MenuViewModel()
        {
            MenuItems = new ObservableCollection<ExpectMenuItem>();
            // Entries appear in the menu in the order they are added; each carries the page id to
            // open and its icon.
            MenuItems.Add(new ExpectMenuItem("My details", (int)PriviLor.Shared.ExpectConstants.Pages.ClientInfoPage, Icons.MenuUsers));
            MenuItems.Add(new ExpectMenuItem("Antenatal visits", (int)PriviLor.Shared.ExpectConstants.Pages.AntenatalPage, Icons.MenuAntenatal));
            // The label reads "Test results" but opens LabPage, so the label and the page name
            // differ here.
            MenuItems.Add(new ExpectMenuItem("Test results", (int)PriviLor.Shared.ExpectConstants.Pages.LabPage, Icons.MenuLabAndTest));
            MenuItems.Add(new ExpectMenuItem("Notes", (int)PriviLor.Shared.ExpectConstants.Pages.NotesPage, Icons.MenuNotes));
            MenuItems.Add(new ExpectMenuItem("Postnatal visits", (int)PriviLor.Shared.ExpectConstants.Pages.PostnatalPage, Icons.MenuPostnatal));
            // The page id is stored as a plain int, so code reading it must treat it as a Pages
            // value to find the page.
            MenuItems.Add(new ExpectMenuItem("Care plans", (int)PriviLor.Shared.ExpectConstants.Pages.CarePlanPage, Icons.MenuCareplan));
            MenuItems.Add(new ExpectMenuItem("Appointments", (int)PriviLor.Shared.ExpectConstants.Pages.AppointmentsPage, Icons.MenuAppointment));
            MenuItems.Add(new ExpectMenuItem("Attachments", (int)PriviLor.Shared.ExpectConstants.Pages.AttachmentListPage, Icons.MenuAttachment));
            MenuItems.Add(new ExpectMenuItem("Settings", (int)PriviLor.Shared.ExpectConstants.Pages.SettingsPage, Icons.MenuSetting));
            MenuItems.Add(new ExpectMenuItem("Sync", (int)PriviLor.Shared.ExpectConstants.Pages.SyncPage, Icons.SyncIcon));
            MenuItems.Add(new ExpectMenuItem("About", (int)PriviLor.Shared.ExpectConstants.Pages.AboutPage, Icons.MenuAbout));
        }
    }
}
