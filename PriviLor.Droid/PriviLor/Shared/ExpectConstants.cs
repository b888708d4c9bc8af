/*
 * Holds shared app-wide values: the database file name, colours, icon image file names, numbered
 * sync entity kinds and fixed pick lists. Every member is static and is set up once, when its
 * class is first used. All readers therefore share the same Color, FileImageSource and List
 * instances. ExpectConstants and its nested types are internal to the assembly, while Library is
 * public.
 */
using System.Collections.Generic;
using PriviLor.ClientModels;
using Xamarin.Forms;

namespace PriviLor.Shared
{
    static class ExpectConstants
    {
        public const string CLIENT_ID = "YOUR_CLIENT_ID";
        /// <summary>
        /// As a const, this value is copied into referring code at build time, so changing it
        /// requires those callers to be rebuilt.
        /// </summary>
        public const string DATABASE_NAME = "expectmaternity.db3";
        public const int ViewTopMarginOniOS = 44;

        /// <summary>
        /// These colours are static fields, not readonly, so an assignment anywhere changes what
        /// every later reader sees.
        /// </summary>
        public static Color TRANSPARENT = Color.Transparent;
        /// <summary>
        /// Six-digit hex strings give opaque RGB colours.
        /// </summary>
        public static Color GREEN = Color.FromHex("8BC34A");
        public static Color RED = Color.FromHex("F44336");
        public static Color FUCHSIA = Color.Fuchsia;
        public static Color MEDIUM_GREY = Color.FromHex("757575");
        public static Color CARD_BORDER_COLOR = Color.FromHex("E3E3E3");
        public static Color LIGHT_TEXT_COLOR = Color.FromHex("383838");
        public static Color CARD_FOOTER_BACKGROUND_COLOR = Color.FromHex("F6F6F6");
        public static Color BLUE_LINK_COLOR = Color.FromHex("0D47A1");

        /// <summary>
        /// Eight-digit hex strings put alpha first (AARRGGBB), and the leading FF makes the colour
        /// fully opaque.
        /// </summary>
        public static Color EXPECT_BLUE = Color.FromHex("FF00ACD0");
        public static Color EXPECT_GREY = Color.FromHex("FF59595B");
        public static Color EXPECT_ACCENT_BLUE = Color.FromHex("FF3AB9CD");
        public static Color EXPECT_ACCENT_GREY = Color.FromHex("F5F5F5");


        /// <summary>
        /// Each field is one shared FileImageSource that names an image by file name only.
        /// </summary>
        internal static class Icons
        {
            public static FileImageSource ExpectLogo = new FileImageSource { File = "logo.png" };
            public static FileImageSource SmallCalendar = new FileImageSource { File = "calendar.png" };
            public static FileImageSource WomanPostnatal = new FileImageSource { File = "woman_post.png" };
            public static FileImageSource WomanAntenatal = new FileImageSource { File = "woman_ante.png" };
            public static FileImageSource PageMenu = new FileImageSource { File = "menu.png" };
            public static FileImageSource PageBack = new FileImageSource { File = "back.png" };
            public static FileImageSource MenuUsers = new FileImageSource { File = "users.png" };
            public static FileImageSource MenuAppointment = new FileImageSource { File = "appointment.png" };
            public static FileImageSource MenuCloud = new FileImageSource { File = "cloud.png" };
            public static FileImageSource MenuSetting = new FileImageSource { File = "settings.png" };
            public static FileImageSource MenuAbout = new FileImageSource { File = "elogo.png" };

            /// <summary>
            /// MenuAntenatal and MenuAppointment point at the same appointment.png file.
            /// </summary>
            public static FileImageSource MenuAntenatal = new FileImageSource { File = "appointment.png" };
            public static FileImageSource MenuLabAndTest = new FileImageSource { File = "lab.png" };
            public static FileImageSource MenuNotes = new FileImageSource { File = "notes.png" };
            public static FileImageSource MenuPostnatal = new FileImageSource { File = "postnatal.png" };

            public static FileImageSource MenuCareplan = new FileImageSource { File = "careplan.png" };
            public static FileImageSource MenuSmartstart = new FileImageSource { File = "smartstart.png" };
            public static FileImageSource MenuFeedback = new FileImageSource { File = "feedback.png" };

            public static FileImageSource InfoIcon = new FileImageSource { File = "info.png" };
            public static FileImageSource MessageIcon = new FileImageSource { File = "message.png" };
            public static FileImageSource MapsIcon = new FileImageSource { File = "maps.png" };
            public static FileImageSource DeleteIcon = new FileImageSource { File = "delete.png" };
            public static FileImageSource EditIcon = new FileImageSource { File = "edit.png" };
            public static FileImageSource GroupIcon = new FileImageSource { File = "group.png" };
            public static FileImageSource UngroupIcon = new FileImageSource { File = "ungroup.png" };
            public static FileImageSource AntenatalIcon = new FileImageSource { File = "An.png" };
            public static FileImageSource BabyIcon = new FileImageSource { File = "B.png" };
            public static FileImageSource ClientIcon = new FileImageSource { File = "C.png" };
            public static FileImageSource LabAndScanIcon = new FileImageSource { File = "LandS.png" };
            public static FileImageSource NotesIcon = new FileImageSource { File = "N.png" };
            public static FileImageSource PostnatalIcon = new FileImageSource { File = "Pn.png" };
            public static FileImageSource TestResultIcon = new FileImageSource { File = "Tr.png" };
            public static FileImageSource DevprofileIcon = new FileImageSource { File = "Dp.png" };
            public static FileImageSource CarePlanIcon = new FileImageSource { File = "Cp.png" };
            public static FileImageSource EdsIcon = new FileImageSource { File = "Eds.png" };
            public static FileImageSource GrowthChartIcon = new FileImageSource { File = "Baby.png" };
            public static FileImageSource SyncIcon = new FileImageSource { File = "Sync.png" };
            public static FileImageSource InfoSmallIcon = new FileImageSource { File = "info_small.png" };
            public static FileImageSource MenuAttachment = new FileImageSource { File = "FileDownload.png" };
        }

        /// <summary>
        /// Each member has an explicit value, so reordering or inserting members leaves the numbers
        /// of the others unchanged.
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
            /// <summary>
            /// Library stands apart at 100, which leaves 13 to 99 unused.
            /// </summary>
            Library = 100
        }
    }

    /// <summary>
    /// The lists are public mutable static fields, so an Add or Remove from any caller changes them
    /// for every later reader.
    /// </summary>
    public static class Library
    {
        /// <summary>
        /// Apart from the last two, the entries are in alphabetical order.
        /// </summary>
        public static List<string> Positions = new List<string> { "LOA", "LOL", "LOP", "LSA", "LSL", "LSP", "OA", "OP", "ROA", "ROL", "ROP", "RSA", "RSL", "RSP", "Obliq", "Trans" };

        /// <summary>
        /// The first constructor arguments run 1 to 4 in list order, but the third ones (2, 1, 3,
        /// 6) follow a different order, so the two should not be used interchangeably.
        /// </summary>
        public static List<SelectionItemModel> NoteTypes = new List<SelectionItemModel>
        {
            new SelectionItemModel(1, "Labour & Birth", 2),
            new SelectionItemModel(2, "Antenatal", 1),
            new SelectionItemModel(3, "Postnatal", 3),
            new SelectionItemModel(4, "Baby", 6)
        };
        /// <summary>
        /// Unlike NoteTypes, these entries use matching first and third arguments: 1/1, 2/2 and
        /// 3/3.
        /// </summary>
        public static List<SelectionItemModel> ContactNoteTypes = new List<SelectionItemModel>
        {
            new SelectionItemModel(1, "Phonecall", 1),
            new SelectionItemModel(2, "Text", 2),
            new SelectionItemModel(3, "Private", 3)
        };
    }
}
