/*
 * Builds and reads the local SQLite lookup tables (clients, midwives, GPs, liquors, postnatal
 * locations, movements, appointment types and care plan default comments) through the connections
 * inherited from AccessBase. CreateTables and UpdateTables each run the base step first and then
 * their own table work, and the read methods expect those tables to exist. Synchronous reads use
 * _sqlconnection and return fully loaded sorted lists, while the care plan comment lookup uses
 * _sqlAsyncConnection. No method here writes rows, but UpdateTables can drop and recreate the
 * midwife table.
 */
using PriviLor.ServiceModels;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PriviLor.DataAccess
{
    /// <summary>
    /// Read only library access table
    /// </summary>
    class LibraryAccess : AccessBase
    {
        #region constructor

        public LibraryAccess()
        {
        }
        #endregion

        #region methods
        public override void CreateTables()
        {
            base.CreateTables();
            // GetTableInfo returns no columns for a table that does not exist, so each table is
            // created only on the first call and an existing table is never altered here.
            if (!_sqlconnection.GetTableInfo("Av_Client").Any())
                _sqlconnection.CreateTable<Av_Client>(CreateFlags.AutoIncPK);
            if (!_sqlconnection.GetTableInfo("Av_PNLocation").Any())
                _sqlconnection.CreateTable<Av_PNLocation>(CreateFlags.AutoIncPK);
            if (!_sqlconnection.GetTableInfo("Av_Movement").Any())
                _sqlconnection.CreateTable<Av_Movement>(CreateFlags.AutoIncPK);
            if (!_sqlconnection.GetTableInfo("Av_Midwife").Any())
                _sqlconnection.CreateTable<Av_Midwife>(CreateFlags.AutoIncPK);
            if (!_sqlconnection.GetTableInfo("Av_Liquor").Any())
                _sqlconnection.CreateTable<Av_Liquor>(CreateFlags.AutoIncPK);
            if (!_sqlconnection.GetTableInfo("Av_Gp").Any())
                _sqlconnection.CreateTable<Av_Gp>(CreateFlags.AutoIncPK);
            if (!_sqlconnection.GetTableInfo("T_AppointmentType").Any())
                _sqlconnection.CreateTable<T_AppointmentType>(CreateFlags.AutoIncPK);
            if (!_sqlconnection.GetTableInfo("Av_CarePlanDefaultComment").Any())
                _sqlconnection.CreateTable<Av_CarePlanDefaultComment>(CreateFlags.AutoIncPK);
        }

        public Av_Client GetFirstClient()
        {
            // First throws when Av_Client holds no rows, so callers need at least one stored
            // client.
            return _sqlconnection.Table<Av_Client>().Select(t => t).First();  
        }
        public override void UpdateTables()
        {   
            base.UpdateTables();

            if (_sqlconnection.GetTableInfo("Av_Midwife").Any())
            {
                int sqLiteDbColumnCount = _sqlconnection.GetTableInfo("Av_Midwife").Where(u => u.Name != "RowId").Count();

                Av_Midwife mw = new Av_Midwife();

                // DeclaredProperties lists only properties declared on Av_Midwife itself, not
                // inherited ones, and RowId is left out on both sides so the two counts line up.
                var propertylist = mw.GetType().GetTypeInfo().DeclaredProperties.Where(u => u.Name != "RowId");
                var classPropertiesCount = propertylist.Count();

                // Only the counts are compared: with 10 stored columns and 11 properties the table
                // is dropped and recreated empty, losing its rows, while a renamed property that
                // keeps the count at 10 leaves the table as it is.
                if (classPropertiesCount != sqLiteDbColumnCount)
                {
                    // Things have changed again, drop and recreate
                    _sqlconnection.DropTable<Av_Midwife>();
                    _sqlconnection.CreateTable<Av_Midwife>(CreateFlags.AutoIncPK);
                }
            }
        }

        public IEnumerable<Av_Gp> GetAllGP()
        {
            // ToList runs the query at once, so the caller gets a finished list sorted by GP name
            // rather than a deferred query.
            return _sqlconnection.Table<Av_Gp>().OrderBy(t => t.GPName).ToList();
        }

        public IEnumerable<Av_Liquor> GetAllLiquors()
        {
            return _sqlconnection.Table<Av_Liquor>().OrderBy(t => t.Description).ToList();
        }


        public IEnumerable<Av_Midwife> GetAllMidwives()
        {
            return _sqlconnection.Table<Av_Midwife>().OrderBy(t => t.MidWifeName).ToList();
        }

        public IEnumerable<Av_Midwife> GetAllApptrakMidwives()
        {
            // Same as GetAllMidwives but keeps only rows whose InAppTrak flag is true.
            return _sqlconnection.Table<Av_Midwife>().Where(t=> t.InAppTrak == true).OrderBy(t => t.MidWifeName).ToList();
        }

        public IEnumerable<Av_PNLocation> GetAllPNLocations()
        {
            return _sqlconnection.Table<Av_PNLocation>().OrderBy(t=> t.Description).ToList();
        }

        public IEnumerable<Av_Movement> GetAllMovements()
        {
            return _sqlconnection.Table<Av_Movement>().OrderBy(t => t.Description).ToList();
        }

        public IEnumerable<T_AppointmentType> GetAllAppointmentTypes()
        {
            return _sqlconnection.Table<T_AppointmentType>().OrderBy(t => t.Type).ToList();
        }

        public IEnumerable<T_AppointmentsStatus> GetAllAppointmentStatuses()
        {
            // Statuses are sorted by their SortOrder column rather than by a text field.
            return _sqlconnection.Table<T_AppointmentsStatus>().OrderBy(t => t.SortOrder).ToList();
        }

        /// <summary>
        /// Get all or a specific default comment.
        /// </summary>
        /// <param name="carePlanId">If > 0</param>
        public async Task<List<Av_CarePlanDefaultComment>> GetCarePlanDefaultCommentsAsync(int? carePlanId)
        {
            // A null carePlanId makes the lifted comparison false, so null, 0 and negative values
            // all return every comment, while 7 returns a list holding only the comment with ID 7,
            // or an empty list.
            if (carePlanId > 0)
            {
                return await _sqlAsyncConnection.Table<Av_CarePlanDefaultComment>().Where(u => u.ID == carePlanId).ToListAsync();
            }

            return await _sqlAsyncConnection.Table<Av_CarePlanDefaultComment>().ToListAsync();

        }

        #endregion
    }
}
