/*
 * Creates the pregnancy history tables Av_ObHistory and Av_ObHistoryDetails when they are missing,
 * and returns one client's rows from each as unordered, fully loaded lists.
 */
using PriviLor.ServiceModels;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace PriviLor.DataAccess
{
    /// <summary>
    /// Read/Write client pregnancy history table.
    /// </summary>
    sealed class ObHistoryAccess : AccessBase
    {
        #region methods
        public override void CreateTables()
        {
            // Each table is created only when GetTableInfo finds no columns for it, so repeated
            // calls leave existing data alone.
            if (!_sqlconnection.GetTableInfo("Av_ObHistory").Any())
                _sqlconnection.CreateTable<Av_ObHistory>(CreateFlags.AutoIncPK);
            if (!_sqlconnection.GetTableInfo("Av_ObHistoryDetails").Any())
                _sqlconnection.CreateTable<Av_ObHistoryDetails>(CreateFlags.AutoIncPK);
        }

        public IEnumerable<Av_ObHistory> GetlAllItems(int clientId)
        {
            _sqlconnection.Table<Av_ObHistory>().ToList();
            // Only rows whose ClientID matches are returned, and an unknown client gives an empty
            // list.
            return _sqlconnection.Table<Av_ObHistory>().Where(t=> t.ClientID == clientId).ToList();
        }

        public IEnumerable<Av_ObHistoryDetails> GetlAllDetails(int clientId)
        {
            _sqlconnection.Table<Av_ObHistoryDetails>().ToList();
            return _sqlconnection.Table<Av_ObHistoryDetails>().Where(t => t.ClientID == clientId).ToList();
        }
        #endregion
    }
}
