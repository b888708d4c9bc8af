/*
 * Supplies fixed choice lists for pickers and turns sets of 0/1 flags into one selected choice.
 * Each list property builds a new ObservableCollection on every read, so a caller can change or
 * bind its copy without affecting any other. The two Find methods return values of the nested
 * enums. Those values are also the ItemValue numbers in AssessmentOutcomeList and
 * FeedingProfileList, so a result can be matched against an item's ItemValue to select it.
 */
using PriviLor.ClientModels;
using System.Collections.ObjectModel;

namespace PriviLor.Helpers
{
    internal static class SharedData
    {
        /// <summary>
        /// Here "-" has ItemValue 0 and is listed last, while Normal is 1 and Abnormal is 2.
        /// </summary>
        internal static ObservableCollection<SelectionItemModel> NormalAbnormalList
        {
            get
            {
                return new ObservableCollection<SelectionItemModel>
                {
                    new SelectionItemModel { ItemValue = 1, ItemDescription = "Normal",   DisplayOrder = 1, IsBusy = false },
                    new SelectionItemModel { ItemValue = 2, ItemDescription = "Abnormal", DisplayOrder = 2, IsBusy = false },
                    new SelectionItemModel { ItemValue = 0, ItemDescription = "-",        DisplayOrder = 3, IsBusy = false }
                };
            }
        }

        internal static ObservableCollection<string> GenderList
        {
            get
            {
                // The first entry is an empty string, so a picker over this list has a blank
                // choice at index 0.
                return new ObservableCollection<string>
                {
                    "",
                    "Male",
                    "Female"
                };
            }
        }

        /// <summary>
        /// The ItemValue numbers differ from NormalAbnormalList: AbNormal is 0 here and Not Checked
        /// is 2. A value must therefore be read with the list it came from.
        /// </summary>
        internal static ObservableCollection<SelectionItemModel> NormalAbnormalNotCheckedList
        {
            get
            {
                return new ObservableCollection<SelectionItemModel>
                {
                    new SelectionItemModel { ItemValue = 1, ItemDescription = "Normal", DisplayOrder = 1, IsBusy = false },
                    new SelectionItemModel { ItemValue = 0, ItemDescription = "AbNormal", DisplayOrder = 2, IsBusy = false },
                    new SelectionItemModel { ItemValue = 2, ItemDescription = "Not Checked", DisplayOrder = 3, IsBusy = false }
                };
            }
        }

        internal static ObservableCollection<SelectionItemModel> VisitTypeList
        {
            get
            {
                return new ObservableCollection<SelectionItemModel>
                {
                    new SelectionItemModel { ItemValue = 1, ItemDescription = "Phone call", DisplayOrder = 1, IsBusy = false },
                    new SelectionItemModel { ItemValue = 2, ItemDescription = "Home visit", DisplayOrder = 2, IsBusy = false },
                    new SelectionItemModel { ItemValue = 3, ItemDescription = "Clinic visit", DisplayOrder = 3, IsBusy = false }
                };
            }
        }

        internal static ObservableCollection<SelectionItemModel> AssessmentOutcomeList
        {
            get
            {
                // Each ItemValue is the matching AssesmentOutcome value, running from 0 to 3 in
                // display order.
                return new ObservableCollection<SelectionItemModel>
                {
                    new SelectionItemModel { ItemValue = (int)AssesmentOutcome.None, ItemDescription = "-", DisplayOrder = 1, IsBusy = false },
                    new SelectionItemModel { ItemValue = (int)AssesmentOutcome.Satisfactory, ItemDescription = "Satisfactory", DisplayOrder = 2, IsBusy = false },
                    new SelectionItemModel { ItemValue = (int)AssesmentOutcome.Refer, ItemDescription = "Refer", DisplayOrder = 3, IsBusy = false },
                    new SelectionItemModel { ItemValue = (int)AssesmentOutcome.KnownDefect, ItemDescription = "Known Defect", DisplayOrder = 4, IsBusy = false }
                };
            }
        }

        /// <summary>
        /// The flags are checked in a fixed priority order, and the first one equal to 1 wins; null
        /// or any other number counts as unset. For example, satisfactory = null, refer = 1 and
        /// knownDefect = 1 returns Refer (2), while all three null returns None (0).
        /// </summary>
        internal static int FindSelectedAssesmentOutcome(int? satisfactory, int? refer, int? knownDefect)
        {
            if (satisfactory == 1) return (int)AssesmentOutcome.Satisfactory;
            else if (refer == 1) return (int)AssesmentOutcome.Refer;
            else if (knownDefect == 1) return (int)AssesmentOutcome.KnownDefect;
            else return (int)AssesmentOutcome.None;
        }

        internal static ObservableCollection<SelectionItemModel> FeedingProfileList
        {
            get
            {
                return new ObservableCollection<SelectionItemModel>
                {
                    new SelectionItemModel { ItemValue = (int)FeedingProfiles.None, ItemDescription = "-", DisplayOrder = 1, IsBusy = false },
                    new SelectionItemModel { ItemValue = (int)FeedingProfiles.FullyBreastFed, ItemDescription = "Fully BreastFed", DisplayOrder = 2, IsBusy = false },
                    new SelectionItemModel { ItemValue = (int)FeedingProfiles.PartialBreastFed, ItemDescription = "Partial BreastFed", DisplayOrder = 3, IsBusy = false },
                    new SelectionItemModel { ItemValue = (int)FeedingProfiles.Formula, ItemDescription = "Formula", DisplayOrder = 4, IsBusy = false },
                    new SelectionItemModel { ItemValue = (int)FeedingProfiles.Weaned, ItemDescription = "Weaned", DisplayOrder = 5, IsBusy = false }
                };
            }
        }

        /// <summary>
        /// The same first-match rule applies. babyFullyBF = 0, babyPartialBF = 1 and babyWeaned = 1
        /// returns PartialBreastFed (2), because partial is tested before formula and weaned.
        /// </summary>
        internal static int FindSelectedFeedingProfile(int? babyFullyBF, int? babyPartialBF, int? babyFormula, int? babyWeaned)
        {
            if (babyFullyBF == 1) return (int)FeedingProfiles.FullyBreastFed;
            else if (babyPartialBF == 1) return (int)FeedingProfiles.PartialBreastFed;
            else if (babyFormula == 1) return (int)FeedingProfiles.Formula;
            else if (babyWeaned == 1) return (int)FeedingProfiles.Weaned;
            else return (int)FeedingProfiles.None;
        }

        /// <summary>
        /// These numbers are stored as ItemValue in AssessmentOutcomeList, so changing one changes
        /// which list item a FindSelectedAssesmentOutcome result matches.
        /// </summary>
        internal enum AssesmentOutcome
        {
            None = 0,
            Satisfactory = 1,
            Refer = 2,
            KnownDefect = 3
        }

        /// <summary>
        /// These numbers are stored as ItemValue in FeedingProfileList, and
        /// FindSelectedFeedingProfile returns them, so both must change together.
        /// </summary>
        internal enum FeedingProfiles
        {
            None = 0,
            FullyBreastFed = 1,
            PartialBreastFed = 2,
            Formula = 3,
            Weaned = 4
        }


    }
}
