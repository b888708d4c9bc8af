/*
 * Declares two generic calls that store downloaded BaseModel items, either a sequence or a single
 * item; deleteAllFirst defaults to true, and each call returns an int.
 */
using PriviLor.ServiceModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriviLor.DataAccess
{
    /// <summary>
    /// Stores what a download brings back.
    /// </summary>
    public interface IDataAdapter
    {
        Task<int> InsertFromServiceAsync<T>(IEnumerable<T> items, bool deleteAllFirst = true) where T : BaseModel;

        Task<int> InsertSingleItemFromServiceAsync<T>(T item, bool deleteAllFirst = true) where T : BaseModel;
    }
}
