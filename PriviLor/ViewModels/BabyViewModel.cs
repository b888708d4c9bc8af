/*
 * Loads a client's babies through CommonAccess.GetAllBabies and turns them into pages: each baby
 * gets its own BabyItemView bound to that baby, and an empty result gives a single message page
 * instead.
 */
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using PriviLor.Views;

namespace PriviLor.ViewModels
{
    class BabyViewModel : BaseViewModel
    {
        public ObservableCollection<Av_Baby> Babies { get; set; }

        public BabyViewModel(int clientId)
        {
            Babies = new ObservableCollection<Av_Baby>();
            InitializeData(clientId);
            // Pages are built from Babies, so the data must already be loaded.
            BindDataToPage();
        }

        private void BindDataToPage()
        {
            if (Babies.Count > 0)
            {
                foreach (var item in Babies)
                {
                    BabyItemView view = new BabyItemView();
                    view.BindingContext = item;
                    Pages.Add(view);
                }
            }
            else
            {
                // After construction, Pages holds one page per baby, or exactly one
                // default-message page when there are none.
                Pages.Add(GetCustomeMessageView(NOTHING_TO_DISPLAY));
            }
        }

        private void InitializeData(int clientId)
        {
            var access = new CommonAccess();
            foreach (var baby in access.GetAllBabies(clientId))
            {
                Babies.Add(baby);
            }
        }
    }
}
