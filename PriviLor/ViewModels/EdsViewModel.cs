/*
 * Fills an observable collection with the Av_Eds records for the given client id once, at
 * construction; nothing reloads it, so a new instance is needed to see later changes.
 */
using System.Collections.ObjectModel;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;

namespace PriviLor.ViewModels
{
    class EdsViewModel:BaseViewModel
    {
        public ObservableCollection<Av_Eds> Edss { set; get; }
        public EdsViewModel(int clientId)
        {
            Edss = new ObservableCollection<Av_Eds>();
            this.InitializeData(clientId);
        }
        private void InitializeData(int clientId)
        {
            var edsAccess = new EdsAccess();
            foreach (var item in edsAccess.GetlAllItems(clientId))
            {
                Edss.Add(item);
            }
        }
    }
}
