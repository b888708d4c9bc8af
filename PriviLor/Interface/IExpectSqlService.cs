/*
 * Declares the platform's SQLite access: a synchronous connection, an asynchronous connection and
 * deletion of the database.
 */
using SQLite;

namespace PriviLor.Interface
{
    public interface IExpectSqlService
    {
        SQLiteConnection GetConnection();

        SQLiteAsyncConnection GetAsyncConnection();

        void DeleteDatabase();
    }
}
