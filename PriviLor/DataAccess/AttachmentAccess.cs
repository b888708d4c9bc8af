/*
 * Creates the Av_Attachment table when it is absent and reads attachments from the local SQLite
 * store by row ID or by client ID.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace PriviLor.DataAccess
{
    class AttachmentAccess : AccessBase
    {
        public AttachmentAccess()
            : base()
        {

        }

        public override void CreateTables()
        {
            base.CreateTables();
            var tableInfo = _sqlconnection.GetTableInfo("Av_Attachment");
            if (!(tableInfo.Any()))
            {
                _sqlconnection.CreateTable<ServiceModels.Av_Attachment>(CreateFlags.AutoIncPK);
            }
        }

        public ServiceModels.Av_Attachment GetItem(int id)
        {
            return _sqlconnection.Get<ServiceModels.Av_Attachment>(id);
        }

        public IEnumerable<ServiceModels.Av_Attachment> GetAllItems(int clientId)
        {
            return _sqlconnection.Table<ServiceModels.Av_Attachment>().Where(t=>t.ClientID == clientId).ToList();
        }

        /// <summary>
        /// Answers whether the client has any attachment, without the caller needing the full list
        /// from GetAllItems.
        /// </summary>
        public bool HasItems(int clientId)
        {
            return _sqlconnection.Table<ServiceModels.Av_Attachment>().Where(t => t.ClientID == clientId).Any();
        }
    }
}
