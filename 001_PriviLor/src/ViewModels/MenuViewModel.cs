using PriviLor.ClientModels;
using System.Collections.ObjectModel;
using static PriviLor.Shared.ExpectConstants;

namespace PriviLor.ViewModels
{
    class MenuViewModel : BaseViewModel
    {

        public ObservableCollection<ExpectMenuItem> MenuItems { set; get; }
        public MenuViewModel()
        {
            MenuItems = new ObservableCollection<ExpectMenuItem>();
            // Entries appear in the menu in the order they are added; each carries the page id to
            // open and its icon.
            MenuItems.Add(new ExpectMenuItem("My details", (int)Pages.ClientInfoPage, Icons.MenuUsers));
            MenuItems.Add(new ExpectMenuItem("Antenatal visits", (int)Pages.AntenatalPage, Icons.MenuAntenatal));
            MenuItems.Add(new ExpectMenuItem("Test results", (int)Pages.LabPage, Icons.MenuLabAndTest));
            MenuItems.Add(new ExpectMenuItem("Notes", (int)Pages.NotesPage, Icons.MenuNotes));
            MenuItems.Add(new ExpectMenuItem("Postnatal visits", (int)Pages.PostnatalPage, Icons.MenuPostnatal));
            MenuItems.Add(new ExpectMenuItem("Care plans", (int)Pages.CarePlanPage, Icons.MenuCareplan));
            MenuItems.Add(new ExpectMenuItem("Appointments", (int)Pages.AppointmentsPage, Icons.MenuAppointment));
            MenuItems.Add(new ExpectMenuItem("Attachments", (int)Pages.AttachmentListPage, Icons.MenuAttachment));
            MenuItems.Add(new ExpectMenuItem("Settings", (int)Pages.SettingsPage, Icons.MenuSetting));
            MenuItems.Add(new ExpectMenuItem("Sync", (int)Pages.SyncPage, Icons.SyncIcon));
            MenuItems.Add(new ExpectMenuItem("About", (int)Pages.AboutPage, Icons.MenuAbout));
        }
    }
}
