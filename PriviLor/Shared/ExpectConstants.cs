/*
 * App-wide constants for the Xamarin.Forms app: the client id and local database file name, a top
 * margin for iOS views, a palette of colours, image sources for menus and record types, and enums
 * that number the menu pages and the entities the sync process handles. The colours and icons are
 * static fields created once, when the class is first used, and then shared by every page that
 * reads them. The enum values are explicit numbers, so code that stores or compares them depends
 * on these exact values staying as they are.
 */
using Xamarin.Forms;

namespace PriviLor.Shared
{
    static class ExpectConstants
    {
        public const string CLIENT_ID = "bravivexclientappAU";
        public const string DATABASE_NAME = "expectmaternity.db3";
        public const int ViewTopMarginOniOS = 44;
        /// <summary>
        /// These colours are public static and not readonly, so an assignment anywhere changes the
        /// colour for every later reader; each is built once during type initialisation.
        /// </summary>
        public static Color TRANSPARENT = Color.Transparent;
        public static Color GREEN = Color.FromHex("8BC34A");
        public static Color RED = Color.FromHex("F44336");
        public static Color FUCHSIA = Color.Fuchsia;
        public static Color MEDIUM_GREY = Color.FromHex("757575");
        public static Color CARD_BORDER_COLOR = Color.FromHex("E3E3E3");
        public static Color LIGHT_TEXT_COLOR = Color.FromHex("383838");
        public static Color CARD_FOOTER_BACKGROUND_COLOR = Color.FromHex("F6F6F6");
        public static Color BLUE_LINK_COLOR = Color.FromHex("0D47A1");

        /// <summary>
        /// The first three here use eight hex digits, which Color.FromHex reads as an alpha pair
        /// followed by red, green and blue; EXPECT_ACCENT_GREY and the colours above use six digits
        /// with no alpha pair.
        /// </summary>
        public static Color EXPECT_BLUE = Color.FromHex("FF00ACD0");
        public static Color EXPECT_GREY = Color.FromHex("FF59595B");
        public static Color EXPECT_ACCENT_BLUE = Color.FromHex("FF3AB9CD");
        public static Color EXPECT_ACCENT_GREY = Color.FromHex("F5F5F5");



        /// <summary>
        /// The ids of the menu's pages, as MasterPage's switch opens them.
        /// </summary>
        public enum Pages
        {
            /// <summary>
            /// Values jump from 7 to 10, so code must not assume the ids are consecutive or use
            /// them as indexes into a dense array.
            /// </summary>
            ClientInfoPage = 1,
            AntenatalPage = 2,
            LabPage = 3,
            NotesPage = 4,
            PostnatalPage = 5,
            CarePlanPage = 6,
            AppointmentsPage = 7,
            SettingsPage = 10,
            SyncPage = 11,
            AboutPage = 12,
            AttachmentListPage = 13
        }

        /// <summary>
        /// Entities 1 to 12 form a consecutive run and Library stands apart at 100, so a loop over
        /// 1 to 12 leaves Library out.
        /// </summary>
        public enum SyncEntity
        {
            Client = 1,
            Antenatal = 2,
            Postnatal = 3,
            DevProfile = 4,
            Appointments = 5,
            Other = 6,
            Notes = 7,
            ErrorLogs = 8,
            Attachments = 9,
            CarePlan = 10,
            ObHistory = 11,
            Eds = 12,
            Library = 100
        }

        /// <summary>
        /// Image sources by file name; on each platform the File value is looked up as a bundled
        /// resource, so a renamed image file must be renamed here too.
        /// </summary>
        internal static class Icons
        {
            /// <summary>
            /// Each field holds one FileImageSource instance shared by every view that uses it.
            /// </summary>
            public static FileImageSource ExpectLogo = new FileImageSource() { File = "logo.png" };
            public static FileImageSource SmallCalendar = new FileImageSource() { File = "calendar.png" };
            public static FileImageSource WomanPostnatal = new FileImageSource() { File = "woman_post.png" };
            public static FileImageSource WomanAntenatal = new FileImageSource() { File = "woman_ante.png" };
            public static FileImageSource PageMenu = new FileImageSource() { File = "menu.png" };
            public static FileImageSource PageBack = new FileImageSource() { File = "back.png" };

            public static FileImageSource MenuUsers = new FileImageSource() { File = "users.png" };
            public static FileImageSource MenuAppointment = new FileImageSource() { File = "appointment.png" };
            public static FileImageSource MenuCloud = new FileImageSource() { File = "cloud.png" };
            public static FileImageSource MenuSetting = new FileImageSource() { File = "settings.png" };
            public static FileImageSource MenuAbout = new FileImageSource() { File = "elogo.png" };

            public static FileImageSource MenuAntenatal = new FileImageSource() { File = "appointment.png" };
            public static FileImageSource MenuLabAndTest = new FileImageSource() { File = "lab.png" };
            public static FileImageSource MenuNotes = new FileImageSource() { File = "notes.png" };
            public static FileImageSource MenuPostnatal = new FileImageSource() { File = "postnatal.png" };
            public static FileImageSource MenuCareplan = new FileImageSource() { File = "careplan.png" };
            public static FileImageSource MenuSmartstart = new FileImageSource() { File = "smartstart.png" };
            public static FileImageSource MenuFeedback = new FileImageSource() { File = "feedback.png" };
            public static FileImageSource InfoIcon = new FileImageSource() { File = "info.png" };
            public static FileImageSource MessageIcon = new FileImageSource() { File = "message.png" };
            public static FileImageSource MapsIcon = new FileImageSource() { File = "maps.png" };
            public static FileImageSource DeleteIcon = new FileImageSource() { File = "delete.png" };
            public static FileImageSource EditIcon = new FileImageSource() { File = "edit.png" };

            public static FileImageSource GroupIcon = new FileImageSource() { File = "group.png" };
            public static FileImageSource UngroupIcon = new FileImageSource() { File = "ungroup.png" };

            public static FileImageSource AntenatalIcon = new FileImageSource() { File = "An.png" };
            public static FileImageSource BabyIcon = new FileImageSource() { File = "B.png" };
            public static FileImageSource ClientIcon = new FileImageSource() { File = "C.png" };
            public static FileImageSource LabAndScanIcon = new FileImageSource() { File = "LandS.png" };
            public static FileImageSource NotesIcon = new FileImageSource() { File = "N.png" };
            public static FileImageSource PostnatalIcon = new FileImageSource() { File = "Pn.png" };
            public static FileImageSource TestResultIcon = new FileImageSource() { File = "Tr.png" };
            public static FileImageSource DevprofileIcon = new FileImageSource() { File = "Dp.png" };
            public static FileImageSource CarePlanIcon = new FileImageSource() { File = "Cp.png" };
            public static FileImageSource EdsIcon = new FileImageSource() { File = "Eds.png" };
            public static FileImageSource GrowthChartIcon = new FileImageSource() { File = "Baby.png" };
            public static FileImageSource SyncIcon = new FileImageSource() { File = "Sync.png" };

            public static FileImageSource InfoSmallIcon = new FileImageSource() { File = "info_small.png" };
            public static FileImageSource MenuAttachment = new FileImageSource() { File = "FileDownload.png" };

        }
    }
}
