/*
 * Builds the home screen's client lists: all clients in the order the data access returns them,
 * and the same clients bucketed by the month and year of BabyDOB or, when that is unusable,
 * AgreedEDD. EddComparer sorts first, picking the date by the same rule GetMonthYear uses for the
 * key, so buckets are created, and therefore listed, in the sorted order. Each bucket gathers in a
 * ClientGroupModel with a running total, then is wrapped for display with the total in its label.
 */
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.ServiceModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PriviLor.ViewModels
{
    class HomeViewModel : BaseViewModel
    {
        public ObservableCollection<Av_Client> Clients { set; get; }
        /// <summary>
        /// Grouped client to display in caledar view
        /// </summary>
        public ObservableCollection<GroupViewModel<string, Av_Client>> GroupedClients { set; get; }

        public HomeViewModel()
        {
            this.Clients = new ObservableCollection<Av_Client>();
            this.GroupedClients = new ObservableCollection<GroupViewModel<string, Av_Client>>();
            var clientAccess = new ClientAccess();
            var records = clientAccess.GetlAllItems();
            foreach (var item in records)
            {
                this.Clients.Add(item);
            }

            //Grouping the Clients based on month and year
            var grouped = new List<ClientGroupModel>();
            ClientGroupModel clientGroup = null;

            // Buckets are appended when their key is first met, so their order follows this sort;
            // clients with no usable date compare as DateTime.MinValue and come first, putting the
            // Not Found bucket at the top.
            foreach (Av_Client client in records.OrderBy(u => u, new EddComparer()).ToList())
            {
                string keySearch = GetMonthYear(client.AgreedEDD, client.BabyDOB);
                // A bucket is added only when its key is absent, so keys stay unique and the
                // Single call below always finds exactly one match.
                if (!grouped.Any(u => u.GroupKey == keySearch))
                {
                    clientGroup = new ClientGroupModel();
                    clientGroup.GroupKey = keySearch;
                    clientGroup.GroupTotal = 1;
                    clientGroup.GroupClients.Add(client);
                    grouped.Add(clientGroup);
                }
                else
                {
                    var group = grouped.Single(u => u.GroupKey == keySearch);
                    group.GroupTotal++;
                    group.GroupClients.Add(client);
                }
            }

            //Convert grouped list to usable format
            foreach (var item in grouped)
            {
                // The label appends the total, so a Mar/yyyy bucket with three clients reads
                // Mar/yyyy (3); GroupTotal matches the number of clients added.
                this.GroupedClients.Add(new GroupViewModel<string, Av_Client>(string.Format(@"{0} ({1})", item.GroupKey, item.GroupTotal), item.GroupClients));
            }
        }
        /// <summary>
        /// To extract Baby DOB or AgreedEDD in month format
        /// </summary>
        private string GetMonthYear(string agreedEdd, string babyDOB)
        {
            string monthKey = "Not Found";
            // BabyDOB takes precedence over AgreedEDD, and either is used only when its trimmed
            // length is exactly 10; otherwise the key stays Not Found.
            if (!string.IsNullOrEmpty(babyDOB) && babyDOB.Trim().Length == 10)
            {
                // Substring(3, 7) drops the day and its slash from dd/MM/yyyy, leaving MM/yyyy;
                // month 03 maps to MonthNames[2], Mar. A month that is not a number from 1 to 12
                // makes the conversion or the index throw, and nothing here catches it.
                monthKey = babyDOB.Trim().Substring(3, 7);
                string[] monthAndYear = monthKey.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                string monthName = MonthNames[Convert.ToInt16(monthAndYear[0]) - 1];

                monthKey = string.Format("{0}/{1}", monthName, monthAndYear[1]);
            }
            else if (!string.IsNullOrEmpty(agreedEdd) && agreedEdd.Trim().Length == 10)
            {
                monthKey = agreedEdd.Trim().Substring(3, 7);
                string[] monthAndYear = monthKey.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                string monthName = MonthNames[Convert.ToInt16(monthAndYear[0]) - 1];

                monthKey = string.Format("{0}/{1}", monthName, monthAndYear[1]);
            }

            return monthKey;
        }
        private static string[] MonthNames = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        private class EddComparer : IComparer<Av_Client>
        {
            /// <summary>
            /// Orders by ascending date. A null client on either side, or a 10-character value that
            /// fails to parse as dd/MM/yyyy, makes the pair compare equal, because the exception is
            /// swallowed and 0 is returned.
            /// </summary>
            public int Compare(Av_Client a, Av_Client b)
            {
                try
                {
                    if (a != null && b != null)
                    {
                        var eddA = GetCompareString(a);
                        var eddB = GetCompareString(b);

                        // The invariant culture reads the "/" in the format as a slash, whatever the
                        // device's date separator.
                        DateTime sortByA = string.IsNullOrWhiteSpace(eddA) ? DateTime.MinValue : DateTime.ParseExact(eddA, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
                        DateTime sortByB = string.IsNullOrWhiteSpace(eddB) ? DateTime.MinValue : DateTime.ParseExact(eddB, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);

                        if (sortByA > sortByB)
                        {
                            return 1;
                        }
                        if (sortByA < sortByB)
                        {
                            return -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
                catch (Exception)
                {
                    //Do nothing 
                }
                return 0;
            }
            /// <summary>
            /// Returns trimmed BabyDOB if it is 10 characters long, else trimmed AgreedEDD if that
            /// is 10 long, else null, matching GetMonthYear's choice so the sort date and the
            /// bucket key come from the same field.
            /// </summary>
            private string GetCompareString(Av_Client client)
            {
                string retVal = null;
                bool emptyBabyDob = true;
                if (!string.IsNullOrEmpty(client.BabyDOB))
                {
                    string babyDOb = client.BabyDOB.Trim();
                    if (babyDOb.Length == 10)
                    {
                        emptyBabyDob = false;
                        retVal = babyDOb;
                    }
                }
                if (emptyBabyDob && !string.IsNullOrEmpty(client.AgreedEDD))
                {
                    string edd = client.AgreedEDD.Trim();
                    if (edd.Length == 10)
                    {
                        retVal = edd;
                    }
                }

                return retVal;
            }
        }
    }
}
