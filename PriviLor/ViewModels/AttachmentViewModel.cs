/*
 * Builds one client's attachment list at construction, copying each item that
 * AttachmentAccess.GetAllItems returns for the stored client id into the observable Attachments
 * collection.
 */
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using System.Collections.ObjectModel;

namespace PriviLor.ViewModels
{
    class AttachmentViewModel : BaseViewModel
    {
        int m_clientId;
        public ObservableCollection<Av_Attachment> Attachments { get; set; }

        public AttachmentViewModel(int clientId)
        {
            m_clientId = clientId;
            Attachments = new ObservableCollection<Av_Attachment>();
            // This must come after the collection is created, because InitializeData adds to it.
            InitializeData();
        }

        private void InitializeData()
        {
            var access = new AttachmentAccess();
            foreach (var attachment in access.GetAllItems(m_clientId))
            {
                Attachments.Add(attachment);
            }
        }
    }
}
