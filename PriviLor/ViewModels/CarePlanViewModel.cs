using System.Collections.Generic;
using System.Linq;
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;

namespace PriviLor.ViewModels
{
    class CarePlanViewModel : BaseViewModel
    {
        private int _clientID;
        public IList<GroupViewModel<string, Av_CarePlan>> GroupedCarePlans { get; private set; }

        public CarePlanViewModel(int clientID)
        {
            GroupedCarePlans = new List<GroupViewModel<string, Av_CarePlan>>();
            _clientID = clientID;
            LoadItems();
        }
        /// <summary>
        /// Flag to check if Topic is missing. 
        /// </summary>
        public bool HasMissingTopics { get; private set; }

        /// <summary>
        /// Populate the grouped list based on Av_CarePlan
        /// </summary>
        private void LoadItems()
        {
            GroupedCarePlans.Clear();
            using (var carePlanAccess = new CarePlanAccess())
            { 
                // Items are sorted newest DateDiscussed first, then grouped by Description;
                // GroupBy keeps first-seen order, so the topic whose latest discussion is most
                // recent comes first, and each topic's items stay newest first.
                var groupedList = carePlanAccess.GetlAllItems(_clientID).OrderByDescending(x => x.DateDiscussed).ThenBy(x => x.Description).GroupBy(x => x.Description);
                foreach (var group in groupedList)
                {
                    // The key is the Description itself, so care plans with identical descriptions
                    // share one group; care plans with no description share one with an empty key.
                    var key = group.Key;
                    IList<Av_CarePlan> topicList = new List<Av_CarePlan>();
                    foreach (var careplan in group)
                    {
                        topicList.Add(careplan);
                    }
                    GroupedCarePlans.Add(new GroupViewModel<string, Av_CarePlan>(key ?? string.Empty, topicList));
                }
                // This is always false after loading; nothing here checks for missing topics.
                HasMissingTopics = false;
            }
        }
    }
}
