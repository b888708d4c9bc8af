/*
 * Stores client notes in the Av_Note table and serves them by client, by key and by upload state.
 * CreateTables, UpdateTables and InsertFromServiceAsync each run the ClientRowID column step on
 * Av_Note, so it happens whichever of them runs first. The Local flag together with ClientRowID
 * selects the notes to upload, and NoteType 5 splits a client's notes between GetLabAndScanResults
 * and GetAllNotes.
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
    /// Read/Write client notes table.
    /// </summary>
    class NotesAccess : AccessBase
    {
        #region constructor
        public NotesAccess()
        {

        }
        #endregion
        #region methods
        public override void CreateTables()
        {
            base.CreateTables();
            if (!_sqlconnection.GetTableInfo("Av_Note").Any())
                _sqlconnection.CreateTable<Av_Note>(CreateFlags.AutoIncPK);

            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Note", "ClientRowID", "INTEGER");
        }

        public override void UpdateTables()
        {
            base.UpdateTables();

            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Note", "ClientRowID", "INTEGER");
        }

        public override Task<int> InsertFromServiceAsync<T>(IEnumerable<T> items, bool deleteAllFirst = true)
        {
            // Runs the ClientRowID column step before the base insert, so incoming rows are
            // written after it even if neither table setup method has run yet.
            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Note", "ClientRowID", "INTEGER");
            return base.InsertFromServiceAsync(items, deleteAllFirst);
        }

        /// <summary>
        /// To upload any new notes
        /// </summary>
        internal List<Av_Note> GetItemsToUpload()
        {
            // Local notes whose ClientRowID is still 0 or less are held back.
            return _sqlconnection.Table<Av_Note>().Where(t => (t.Local == true && t.ClientRowID > 0)).ToList();
        }

        /// <summary>
        /// Get a client Note
        /// </summary>
        public Av_Note GetItem(int id)
        {
            // Get, unlike the Find used for postnatal visits, throws when no note has that key.
            return _sqlconnection.Get<Av_Note>(id);
        }
        /// <summary>
        /// Get lab and scan results for client
        /// </summary>
        public IEnumerable<Av_Note> GetLabAndScanResults(int clientId)
        {

            return _sqlconnection.Table<Av_Note>().Where(t => t.ClientID == clientId && t.NoteType == 5).OrderByDescending(t => t.NoteDate).ToList();
        }

        public IEnumerable<Av_Note> GetAllNotes(int clientId)
        {

            // Together with GetLabAndScanResults this returns every note of the client exactly
            // once, newest NoteDate first.
            return _sqlconnection.Table<Av_Note>().Where(t => t.ClientID == clientId && t.NoteType != 5).OrderByDescending(t => t.NoteDate).ToList();
        }

        public int Count(bool countLocal = true)
        {
            int count = 0;
            // True counts only Local notes; false counts all notes, local or not, rather than only
            // the non-local ones.
            if (countLocal)
                count = _sqlconnection.Table<Av_Note>().Where(t => t.Local == countLocal).Count();
            else
                count = _sqlconnection.Table<Av_Note>().Select(t => t).Count();
            return count;
        }
        #endregion
    }
}
