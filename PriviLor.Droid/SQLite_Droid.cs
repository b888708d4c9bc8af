/*
 * Gives the app its SQLite database file in the personal documents folder on Android.
 * GetConnection opens a new synchronous connection on each call, while the async connection is one
 * shared instance built on first use. DeleteDatabase removes the file and then ends the process.
 */
using System;
using System.IO;

using PriviLor.Interface;

using SQLite;
using PriviLor.ServiceModels;

[assembly: Xamarin.Forms.Dependency(typeof(PriviLor.Droid.SQLite_Droid))]

namespace PriviLor.Droid
{
    class SQLite_Droid : IExpectSqlService
    {
        public SQLite_Droid()
        {
            
        }

        static string GetDataBasePath()
        {
            string dbName = "velnetor.db3";
            string folderName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

            return Path.Combine(folderName, dbName);
        }

        public SQLiteConnection GetConnection()
        {
            string pathToDB = GetDataBasePath();
            // The caller owns this connection and must dispose it; dates are stored as text, as in
            // the shared async connection, so both read the same format.
            return new SQLite.SQLiteConnection(pathToDB, storeDateTimeAsTicks: false);
        }

        SQLiteAsyncConnection IExpectSqlService.GetAsyncConnection()
        {
            return _connection.Value;
        }

        public void DeleteDatabase() 
        {
            try
            {
                var databasePath = GetDataBasePath();
                System.IO.File.Delete(databasePath);
                // File.Delete does nothing for a missing file, so the process still ends; if it
                // throws, the error is swallowed and the app keeps running.
                Close_App();
            }
            catch (Exception)
            {
            }
        }

        public void Close_App()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        static readonly Lazy<SQLiteAsyncConnection> _connection = new Lazy<SQLiteAsyncConnection>(() =>
        {
            string pathToDB = GetDataBasePath();
            var connectionString = new SQLiteConnectionString(pathToDB, storeDateTimeAsTicks:false);
            var conn = new SQLiteConnectionWithLock(connectionString);
            return new SQLiteAsyncConnection(connectionString);
        });
    }
}
