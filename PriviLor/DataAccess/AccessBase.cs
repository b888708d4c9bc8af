/*
 * Wraps a synchronous and an asynchronous SQLite connection, both obtained from the platform's
 * IExpectSqlService, and runs the virtual CreateTables and then UpdateTables hooks when
 * constructed, so subclasses supply schema creation and migration. On top of these it offers
 * lookups for a client's pregnancy ID and the stored midwife profile, a date and time combiner,
 * and table dropping and database deletion. It also adds missing columns through ALTER TABLE,
 * loads service data with an optional wipe first, and provides basic local CRUD. Deletes and reads
 * go through _sqlconnection, while inserts and updates go through _sqlAsyncConnection. Dispose
 * releases only the synchronous connection.
 */
using System;
using Xamarin.Forms;
using PriviLor.Interface;
using PriviLor.ServiceModels;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriviLor.ClientModels;

namespace PriviLor.DataAccess
{
    
    internal class AccessBase : IDataAdapter, IDisposable
    {
        /// <summary>
        /// Public so subclasses and callers can query directly; every synchronous read, delete and
        /// schema change in this class goes through this connection.
        /// </summary>
        public SQLiteConnection _sqlconnection;
        /// <summary>
        /// Used only for the awaited insert and update calls, so those writes run on a different
        /// connection object from the deletes that precede them.
        /// </summary>
        public SQLiteAsyncConnection _sqlAsyncConnection;
        public AccessBase()
        {
            // The connections must be set before the hooks below run, because overrides of
            // CreateTables and UpdateTables depend on them.
            _sqlconnection = DependencyService.Get<IExpectSqlService>().GetConnection();
            _sqlAsyncConnection = DependencyService.Get<IExpectSqlService>().GetAsyncConnection();

            // These are virtual calls made from the base constructor, so a subclass override runs
            // before that subclass's own constructor body and field initialisers in the
            // constructor body have not run yet.
            CreateTables();
            UpdateTables();
        }
        /// <summary>
        /// Static, so one lock object is shared by every instance and subclass.
        /// </summary>
        public static object locker = new object();

// midwife ID & name methods
        internal int GetPregIdForClient(int clientID)
        {
            // Zero doubles as the "not found" result: a non-positive ID, no matching client, and a
            // client with a null PregID all return 0.
            if (clientID > 0)
            {
                var client = _sqlconnection.Table<Av_Client>().Where(t => t.ClientID == clientID).FirstOrDefault();
                if (client != null)
                {
                    if (client.PregID.HasValue)
                    {
                        return client.PregID.Value;
                    }
                }
            }

            return 0;

        }

        internal string GetMidwifeName(int? midwifeId)
        {

            // Reads from the first MidwifeProfile row; Enumerable.First throws
            // InvalidOperationException on an empty table, unlike GetMidwifeProfile.
            return _sqlconnection.Table<MidwifeProfile>().Select(t => t).First().MidWifeName;
        }

        internal string GetMidwifeTileColor(int? midwifeId)
        {

            // Same row as GetMidwifeName, so both values always come from one profile, and it
            // throws the same way when none is stored.
            return _sqlconnection.Table<MidwifeProfile>().Select(t => t).First().MidWifeTileColour;
        }

        public MidwifeProfile GetMidwifeProfile()
        {
            IEnumerable<MidwifeProfile> midwifeProfile = _sqlconnection.Table<MidwifeProfile>().Select(t => t);
            // Returns null rather than throwing when no profile is stored; Any and First each
            // enumerate the query.
            if (midwifeProfile.Any())
            {
                return midwifeProfile.First();
            }
            else
            {
                return null;
            }
        }

        internal DateTime AppendTimeToDate(DateTime? date, TimeSpan? time = null)
        {           
            // Keeps only the calendar day of date and adds minutes; when no time is given, the
            // current time of day is used.
            if (date.HasValue && time == null)
            {
                return date.Value.Date.AddMinutes(DateTime.Now.TimeOfDay.TotalMinutes);
            }
            else if (date.HasValue && (time != null))
            {
                // TotalMinutes keeps fractions, so seconds survive: a time of 1 h 30 min 30 s
                // gives 90.5 minutes, placing the result at 01:30:30 on that day.
                return date.Value.Date.AddMinutes(time.Value.TotalMinutes);
            }

            // A null date ignores any time argument and yields the current moment.
            return DateTime.Now;
        }

        #region DataAccess

        /// <summary>
        /// Empty hook called from the constructor; subclasses create their tables here.
        /// </summary>
        public virtual void CreateTables()
        {
        }

        public void DropTables()
        {
            if (_sqlconnection != null)
            {
                // GetTableInfo returns no columns for a table that does not exist, so each check
                // skips tables never created instead of letting DropTable fail.
                if (_sqlconnection.GetTableInfo("Av_Client").Any())
                {
                    _sqlconnection.DropTable<Av_Client>();
                }
                if (_sqlconnection.GetTableInfo("Av_PNVisit").Any())
                {
                    _sqlconnection.DropTable<Av_PNVisit>();
                }
                if (_sqlconnection.GetTableInfo("Av_Antenatal").Any())
                {
                    _sqlconnection.DropTable<Av_Antenatal>();
                }
                if (_sqlconnection.GetTableInfo("Av_DevProfile").Any())
                {
                    _sqlconnection.DropTable<Av_DevProfile>();
                }
                if (_sqlconnection.GetTableInfo("Av_Note").Any())
                {
                    _sqlconnection.DropTable<Av_Note>();
                }
                if (_sqlconnection.GetTableInfo("Av_TestResult").Any())
                {
                    _sqlconnection.DropTable<Av_TestResult>();
                }
                if (_sqlconnection.GetTableInfo("Av_LabResult").Any())
                {
                    _sqlconnection.DropTable<Av_LabResult>();
                }
                if (_sqlconnection.GetTableInfo("Av_Serology").Any())
                {
                   _sqlconnection.DropTable<Av_Serology>();
                }
                if (_sqlconnection.GetTableInfo("Av_Eds").Any())
                {
                    _sqlconnection.DropTable<Av_Eds>();
                }
                if (_sqlconnection.GetTableInfo("Av_Baby").Any())
                {
                   _sqlconnection.DropTable<Av_Baby>();
                }
                if (_sqlconnection.GetTableInfo("Av_Appointment").Any())
                {
                    _sqlconnection.DropTable<Av_Appointment>();
                }
                if (_sqlconnection.GetTableInfo("Av_PNLocation").Any())
                {
                    _sqlconnection.DropTable<Av_PNLocation>();
                }
                if (_sqlconnection.GetTableInfo("Av_Movement").Any())
                {
                    _sqlconnection.DropTable<Av_Movement>();
                }

                if (_sqlconnection.GetTableInfo("Av_Midwife").Any())
                {
                    _sqlconnection.DropTable<Av_Midwife>();
                }
                if (_sqlconnection.GetTableInfo("Av_Gp").Any())
                {
                    _sqlconnection.DropTable<Av_Gp>();
                }
                if (_sqlconnection.GetTableInfo("Av_Liquor").Any())
                {
                    _sqlconnection.DropTable<Av_Liquor>();
                }

                if (_sqlconnection.GetTableInfo("T_AppointmentType").Any())
                {
                    _sqlconnection.DropTable<T_AppointmentType>();
                }
                if (_sqlconnection.GetTableInfo("MidwifeProfile").Any())
                {
                    _sqlconnection.DropTable<MidwifeProfile>();
                }
                if (_sqlconnection.GetTableInfo("Av_Attachment").Any())
                {
                    _sqlconnection.DropTable<Av_Attachment>();
                }
                if (_sqlconnection.GetTableInfo("T_AppointmentsStatus").Any())
                {
                    _sqlconnection.DropTable<T_AppointmentsStatus>();
                }
                if (_sqlconnection.GetTableInfo("Av_CarePlan").Any())
                {
                    _sqlconnection.DropTable<Av_CarePlan>();
                }
                if (_sqlconnection.GetTableInfo("Av_CarePlanDefaultComment").Any())
                {
                    _sqlconnection.DropTable<Av_CarePlanDefaultComment>();
                }
                if (_sqlconnection.GetTableInfo("Av_ObHistory").Any())
                {
                    _sqlconnection.DropTable<Av_ObHistory>();
                }
                if (_sqlconnection.GetTableInfo("Av_ObHistoryDetails").Any())
                {
                    _sqlconnection.DropTable<Av_ObHistoryDetails>();
                }
                // By this point the earlier Av_Appointment check has already dropped that table,
                // so this check finds no columns.
                if (_sqlconnection.GetTableInfo("Av_Appointment").Any())
                {
                    _sqlconnection.DropTable<Av_Appointment>();
                }
                if (_sqlconnection.GetTableInfo("Av_Contact").Any())
                {
                    _sqlconnection.DropTable<Av_Contact>();
                }
            }
        }

        /// <summary>
        /// Empty hook run right after CreateTables, where subclasses add columns with the helpers
        /// below.
        /// </summary>
        public virtual void UpdateTables()
        {
        }

        public void DeleteDatabase()
         {
            // Removes the database through the platform service, not through either open
            // connection.
            DependencyService.Get<IExpectSqlService>().DeleteDatabase();
         }

        private static string QuoteIdentifier(string name)
        {
            // Applies SQLite identifier quoting: wraps the name in double quotes and doubles any
            // inner quote, so my"col becomes "my""col"; null becomes an empty quoted name.
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        protected void AddTextColumnIfNotExists(SQLiteConnection conn, string tableName, string columnName, string columnType = "TEXT")
        {
            // Inspects the table through _sqlconnection.
            var info = _sqlconnection.GetTableInfo(tableName);

            // Makes the call idempotent: rerunning a migration finds the column and does nothing.
            // For a table that does not exist, the column list is empty, so the ALTER is attempted
            // and SQLite reports an error.
            if (info != null && !info.Any(u => u.Name == columnName))
            {
                // Only the names are quoted; columnType is inserted as given, so it must be valid
                // SQLite type text.
                _sqlconnection.Execute("ALTER table " + QuoteIdentifier(tableName) + " ADD " + QuoteIdentifier(columnName) + " " + columnType);
            }
        }

        protected void AddIntegerColumnIfNotExists(SQLiteConnection conn, string tableName, string columnName, string columnType = "INTEGER")
        {
            // Same check as the text variant; only the default type differs.
            var info = _sqlconnection.GetTableInfo(tableName);

            if (info != null && !info.Any(u => u.Name == columnName))
            {
                _sqlconnection.Execute("ALTER table " + QuoteIdentifier(tableName) + " ADD " + QuoteIdentifier(columnName) + " " + columnType);
            }
        }
        protected void AddDateTimeColumnIfNotExists(SQLiteConnection conn, string tableName, string columnName, string columnType = "DATETIME")
        {
            // Same check again, defaulting to DATETIME.
            var info = _sqlconnection.GetTableInfo(tableName);

            if (info != null && !info.Any(u => u.Name == columnName))
            {
                _sqlconnection.Execute("ALTER table " + QuoteIdentifier(tableName) + " ADD " + QuoteIdentifier(columnName) + " " + columnType);
            }
        }
        public void Dispose()
        {
            // Only the synchronous connection is disposed here.
            if (_sqlconnection != null)
            {
                _sqlconnection.Dispose();
            }
        }

        #endregion
        #region InsertFromServiceAsync

        public virtual async Task<int> InsertFromServiceAsync<T>(IEnumerable<T> items, bool deleteAllFirst = true) where T : BaseModel
        {
            int inserted = 0;
            // When wiping, the table is emptied synchronously before the asynchronous insert
            // starts. For example, 3 stored rows and 5 items give 3 deletions and a result of 5,
            // and an empty items list leaves the table empty with a result of 0.
            if (deleteAllFirst)
            {
                // Delete all this records in the database.
                int deleted = _sqlconnection.DeleteAll<T>();

                // If operation was successful, insert list into the database.
                if (deleted >= 0)
                {
                    // InsertAllAsync returns the number of rows added, which is what the caller
                    // receives.
                    inserted = await _sqlAsyncConnection.InsertAllAsync(items);
                }
            }
            else
            {
                // Insert list into the database.
                inserted = await _sqlAsyncConnection.InsertAllAsync(items);
            }

            // Stays 0 if the delete branch skips the insert.
            return inserted;
        }

        /// <summary>
        /// Inserts single item into the local db. Data handling follows the same logic as InsertFromServiceAsync().
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        /// <param name="deleteAllFirst"></param>
        /// <returns></returns>
        public virtual async Task<int> InsertSingleItemFromServiceAsync<T>(T item, bool deleteAllFirst = true) where T : BaseModel
        {
            int inserted = 0;
            // With deleteAllFirst set, the table ends up holding only this item.
            if (deleteAllFirst)
            {
                // Delete all items in the database.
                int deleted = _sqlconnection.DeleteAll<T>();

                // If operation was successful, insert item into the database.
                if (deleted >= 0)
                {
                    // InsertAsync returns the rows added, normally 1, not the new key.
                    inserted = await _sqlAsyncConnection.InsertAsync(item);
                }

            }
            else
            {
                // Insert item into the database.
                inserted = await _sqlAsyncConnection.InsertAsync(item);
            }

            return inserted;
        }

        #endregion

        #region CRUD

        public virtual async Task<int> CreateLocalItemAsync<T>(T item) where T : BaseModel
        {
            // Returns the inserted row count rather than the generated key.
            return await _sqlAsyncConnection.InsertAsync(item);
        }
        public virtual async Task<int> UpdateLocalItemAsync<T>(T item) where T : BaseModel
        {
            // Matches on the model's primary key; returns 0 when no stored row has that key, and
            // nothing is inserted.
            return await _sqlAsyncConnection.UpdateAsync(item);
        }
        public virtual int DeleteLocalItem<T>(int localRowId) where T : BaseModel, new()
        {
            // Deletes by the BaseModel RowId column and returns how many rows matched, 0 if none;
            // the new() constraint is what Table<T> requires.
            return _sqlconnection.Table<T>().Delete(u => u.RowId == localRowId);
        }

        #endregion
    }
}
