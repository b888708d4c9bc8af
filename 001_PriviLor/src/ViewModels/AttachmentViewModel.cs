using System.Collections.Generic;

using Xamarin.Forms;

using Newtonsoft.Json;

using PriviLor.ClientModels;
using PriviLor.Helpers;
using PriviLor.Interface;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.WebServices;

namespace PriviLor.ViewModels {
    public class AttachmentViewModel {
        public List<AttachmentListItem> Attachments { get; private set; }

        /// <summary>
        /// Builds the list once, at construction, from local rows whose ClientID matches.
        /// </summary>
        public AttachmentViewModel(int? clientId) {
            var LocalDbService = DependencyService.Get<IDataAccess>();
            string sql = @"SELECT av_attachments.* FROM av_attachments ";
            sql += $"WHERE av_attachments.ClientID = {clientId}";
            IEnumerable<Av_Attachment> temp = LocalDbService.Query<Av_Attachment>(sql);
            // The list is never null; it is empty when no rows match.
            Attachments = new List<AttachmentListItem>();

            foreach (Av_Attachment att in temp) {
                Attachments.Add(new AttachmentListItem(att));
            }
        }
    }
}
