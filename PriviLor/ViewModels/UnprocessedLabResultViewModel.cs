/*
 * Fills LabResults from GetAllAv_LabResults, which is not limited to a client, and turns each
 * result into its own bound TestResultsItemView page, falling back to a single message page when
 * nothing was loaded. The constructor's order matters: binding before loading would always show
 * the message page.
 */
using System.Collections.ObjectModel;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using PriviLor.Views;

namespace PriviLor.ViewModels
{
    class UnprocessedLabResultViewModel : BaseViewModel
    {
        public ObservableCollection<Av_LabResult> LabResults { set; get; }

        public UnprocessedLabResultViewModel()
        {
            LabResults = new ObservableCollection<Av_LabResult>();

            this.InitializeData();
            this.BindDataToPage();
        }

        /// <summary>
        /// Adds view page 
        /// </summary>
        private void BindDataToPage()
        {
            // The count is checked once here, so the pages match the results loaded by
            // InitializeData and nothing added afterwards.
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

        private void InitializeData()
        {
            var commonAccess = new CommonAccess();
            foreach (var item in commonAccess.GetAllAv_LabResults())
            {
                LabResults.Add(item);
            }
        }
    }
}
