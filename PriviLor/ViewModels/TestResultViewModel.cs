/*
 * Loads one client's test results, then adds a TestResultsItemView page bound to each result, or a
 * single message page when there are none. The constructor must load before binding, since an
 * empty LabResults produces only the message page.
 */
using System.Collections.ObjectModel;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using PriviLor.Views;

namespace PriviLor.ViewModels
{
    class TestResultViewModel : BaseViewModel
    {
        public ObservableCollection<Av_TestResult> LabResults { set; get; }

        public TestResultViewModel(int clientId)
        {
            LabResults = new ObservableCollection<Av_TestResult>();

            this.InitializeData(clientId);
            this.BindDataToPage();
        }

        /// <summary>
        /// Adds view page 
        /// </summary>
        private void BindDataToPage()
        {
            // Pages are built from LabResults as it stands at this call; results added later get
            // no page.
            if (LabResults.Count > 0)
            {
                foreach (var result in LabResults)
                {
                    var labView = new TestResultsItemView();
                    labView.BindingContext = result;
                    Pages.Add(labView);
                }
            }
            else
            {
                Pages.Add(GetCustomeMessageView(NOTHING_TO_DISPLAY));
            }
        }

        private void InitializeData(int clientId)
        {
            var commonAccess = new CommonAccess();
            foreach (var item in commonAccess.GetAllTestResults(clientId))
            {
                LabResults.Add(item);
            }
        }
    }
}
