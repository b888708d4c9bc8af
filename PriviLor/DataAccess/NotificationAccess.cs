/*
 * Stores client notifications in Av_Notification following the same pattern as the notes store:
 * the ClientRowID column step runs in CreateTables, UpdateTables and before each service insert,
 * and Local rows with a positive ClientRowID are the ones picked for upload.
 */
using PriviLor.ServiceModels;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriviLor.DataAccess
{
    /// <summary>
    /// Read/Write client notification table.
    /// </summary>
    class NotificationAccess : AccessBase
    {
        #region constructor
        public NotificationAccess()
        {    
        }
        #endregion
        #region methods

        public override void CreateTables()
        {
            base.CreateTables();
            if (!_sqlconnection.GetTableInfo("Av_Notification").Any())
                _sqlconnection.CreateTable<Av_Notification>(CreateFlags.AutoIncPK);

            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Notification", "ClientRowID", "INTEGER");
        }

        public override void UpdateTables()
        {
            base.UpdateTables();

            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Notification", "ClientRowID", "INTEGER");
        }

        public override Task<int> InsertFromServiceAsync<T>(IEnumerable<T> items, bool deleteAllFirst = true)
        {
            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Notification", "ClientRowID", "INTEGER");
            return base.InsertFromServiceAsync(items, deleteAllFirst);
        }

        internal List<Av_Notification> GetItemsToUpload()
        {
            // Notifications still marked Local but with a ClientRowID of 0 or less are not
            // returned.
            return _sqlconnection.Table<Av_Notification>().Where(t=> (t.Local == true && t.ClientRowID > 0)).ToList();
        }

        public  List<Av_Notification> GetItemsForClient(int id)
        {
            // No ordering is applied, so rows come back in whatever order SQLite yields them.
            return _sqlconnection.Table<Av_Notification>().Where(t => t.ClientID == id ).ToList();
        }

        public Av_Notification GetFirstNotification()
        {
            // FirstOrDefault returns null when the table is empty instead of throwing.
            return _sqlconnection.Table<Av_Notification>().Select(t=> t).FirstOrDefault();
        }

        public int Count(bool countLocal= true)
        {
            int count = 0;

            // With countLocal true only Local rows are counted; with false the filter is skipped
            // and every row is counted.
            if(countLocal)
                count = _sqlconnection.Table<Av_Notification>().Where(t=> t.Local == countLocal).Count();
            else
                count = _sqlconnection.Table<Av_Notification>().Select(t => t).Count();
            return count;
        }
        #endregion
    }
}
