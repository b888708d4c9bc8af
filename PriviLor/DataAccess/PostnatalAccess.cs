using PriviLor.Helpers;
using PriviLor.ServiceModels;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriviLor.DataAccess
{
    /// <summary>
    /// Read/Write postnatal visit table.
    /// </summary>
    class PostnatalAccess : AccessBase
    {
        #region constructor

        public PostnatalAccess()
        {
        }
        #endregion
        #region methods
        public override void CreateTables()
        {
            base.CreateTables();
            if (!_sqlconnection.GetTableInfo("Av_PNVisit").Any())
                _sqlconnection.CreateTable<Av_PNVisit>(CreateFlags.AutoIncPK);
        }
        /// <summary>
        /// Columns added to later Av_PNVisit models are added here to tables created by older
        /// models, without dropping the existing visit rows.
        /// </summary>
        public override void UpdateTables()
        {
            base.UpdateTables();

            AddIntegerColumnIfNotExists(_sqlconnection, "Av_PNVisit", "ClientRowID", "INTEGER");
            AddTextColumnIfNotExists(_sqlconnection, "Av_PNVisit", "Location", "TEXT");
            AddDateTimeColumnIfNotExists(_sqlconnection, "Av_PNVisit", "BabyDOB", "DATETIME");

        }

        /// <summary>
        /// Returns a new empty visit, not null, when no row has this id, so callers must check
        /// fields rather than null.
        /// </summary>
        public Av_PNVisit GetItem(int rowId)
        {
            var item = _sqlconnection.Find<Av_PNVisit>(rowId);
            if (item == null)
                return new Av_PNVisit();
            return item;
        }
        /// <summary>
        /// Get all items for a client - those not uploaded first then uploaded will all ordered with most recent first.
        /// </summary>
        public IEnumerable<Av_PNVisit> GetlAllItems(int ClientId)
        {
            // Local, not yet uploaded visits come first, each group sorted newest first.
            List < Av_PNVisit > localItems = _sqlconnection.Table<Av_PNVisit>().Where(t => t.ClientID == ClientId && t.Local == true)
                                            .OrderByDescending(t => t.PNDate).ToList();
            List <Av_PNVisit> lItems = _sqlconnection.Table<Av_PNVisit>().Where(t => t.ClientID == ClientId && t.Local == false)
                                            .OrderByDescending(t => t.PNDate).ToList();
            // Union keeps this order but drops any item equal to one already yielded.
            return localItems.Union(lItems);
        }

        /// <summary>
        /// Get the most recent Av_PNVisit for a client
        /// </summary>
        public Av_PNVisit GetLastVisit(int clientId)
        {
            // Returns null when the client has no visits.
            return _sqlconnection.Table<Av_PNVisit>().Where(t => t.ClientID == clientId).OrderByDescending(t => t.PNDate).FirstOrDefault();
        }

        /// <summary>
        /// To upload any new postnatal visits
        /// </summary>
        internal List<Av_PNVisit> GetItemsToUpload()
        {
            // A local visit is uploaded only once it has a positive PregID and ClientID.
            return _sqlconnection.Table<Av_PNVisit>().Where(t => (t.Local == true && t.PregID > 0 && t.ClientID > 0)).ToList();
        }
        /// <summary>
        ///  Get number of records to upload
        /// </summary>
        internal int Count()
        {
            // Counts the visits GetItemsToUpload returns.
            return _sqlconnection.Table<Av_PNVisit>().Where(t => t.Local == true && t.PregID > 0 && t.ClientID > 0).Count();
        }
        #endregion
    }
}
