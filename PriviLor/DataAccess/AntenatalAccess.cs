/*
 * Keeps the local SQLite store of antenatal records: it creates and extends the Av_Antenatal
 * table, reads records by row ID or per client, and picks the local rows ready to upload.
 * CreateTables and UpdateTables each run the base class version first, so the base tables are
 * handled before this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace PriviLor.DataAccess
{
    class AntenatalAccess : AccessBase
    {
        public AntenatalAccess() : base() { }

        public override void CreateTables()
        {
            base.CreateTables();
            // GetTableInfo lists the table's columns, so an empty result means the table does not
            // exist yet and it is created with an auto-increment key.
            var tableInfo = _sqlconnection.GetTableInfo("Av_Antenatal");
            if (!(tableInfo.Any()))
            {
                _sqlconnection.CreateTable<ServiceModels.Av_Antenatal>(CreateFlags.AutoIncPK);
            }
        }

        public override void UpdateTables()
        {
            base.UpdateTables();

            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Antenatal", "ClientRowID", "INTEGER");
            AddTextColumnIfNotExists(_sqlconnection, "Av_Antenatal", "TypeDesc", "TEXT");
        }

        public ServiceModels.Av_Antenatal GetItem(int id)
        {
            return _sqlconnection.Get<ServiceModels.Av_Antenatal>(id);
        }

        public IEnumerable<ServiceModels.Av_Antenatal> GetlAllItems(int clientId)
        {
            // Local rows come first, then server rows, each newest ANDate first; Union keeps that
            // order and drops duplicates.
            var localItems = _sqlconnection.Table<ServiceModels.Av_Antenatal>().Where(t => t.ClientID == clientId && t.Local).OrderByDescending(t => t.ANDate).ToList();
            var serverItems = _sqlconnection.Table<ServiceModels.Av_Antenatal>().Where(t => t.ClientID == clientId && t.Local == false).OrderByDescending(t => t.ANDate).ToList();
            return localItems.Union(serverItems);
        }

        internal List<ServiceModels.Av_Antenatal> GetItemsToUpload()
        {
            return _sqlconnection.Table<ServiceModels.Av_Antenatal>().Where(t => t.Local == true && t.PregID > 0 && t.ClientID > 0).ToList();
        }

        internal int Count(bool countLocal = true)
        {
            var count = 0;
            // True counts only local rows; false counts every row, local or not.
            if (countLocal)
            {
                count = _sqlconnection.Table<ServiceModels.Av_Antenatal>().Where(t => t.Local == countLocal).Count();
            }
            else
            {
                count = _sqlconnection.Table<ServiceModels.Av_Antenatal>().Select(t => t).Count();
            }
            return count;
        }
    }
}
