/*
 * Stores contacts in Av_Contact and makes sure its ClientRowID column exists at table creation, on
 * table updates and before each insert from the server. That column decides which local contacts
 * are uploaded. Reads return contacts by ClientID, or counts of local or all contacts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriviLor.ServiceModels;
using PriviLor.ClientModels;
using SQLite;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace PriviLor.DataAccess
{
	internal class ContactsAccess : AccessBase
	{
		public ContactsAccess()
		{

		}

		public override void CreateTables()
		{
			base.CreateTables();

			if(!_sqlconnection.GetTableInfo("Av_Contact").Any())
			{
				_sqlconnection.CreateTable<Av_Contact>(CreateFlags.AutoIncPK);
			}

			AddIntegerColumnIfNotExists(_sqlconnection, "Av_Contact", "ClientRowID", "INTEGER");
		}

		public override void UpdateTables()
		{
			base.UpdateTables();

            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Contact", "ClientRowID", "INTEGER");
        }

        public override Task<int> InsertFromServiceAsync<T>(IEnumerable<T> items, bool deleteAllFirst = true)
        {
            // The column is ensured before the base class inserts the rows, whichever of
            // CreateTables or UpdateTables ran earlier.
            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Contact", "ClientRowID", "INTEGER");

            return base.InsertFromServiceAsync(items, deleteAllFirst);
        }

        internal List<Av_Contact> GetItemsToUpload()
        {
            // Only local contacts linked to a local client row are uploaded. A local contact with
            // ClientRowID 0 is held back.
            return _sqlconnection.Table<Av_Contact>()
                .Where(t => t.Local == true && t.ClientRowID > 0)
                .ToList();
        }

		public List<Av_Contact> GetItemsForClient(int id)
		{
			// Matches on ClientID, so it returns local and server contacts alike for that id.
			return _sqlconnection.Table<Av_Contact>()
						.Where(t => t.ClientID == id)
						.ToList();
		}

		/// <summary>
		/// With countLocal true only Local contacts are counted; with false all of them are.
		/// </summary>
		public int Count(bool countLocal = true)
		{
			var count = 0;

			if(countLocal)
			{
				count = _sqlconnection.Table<Av_Contact>()
				.Where(t => t.Local == countLocal)
				.Count();
			}
			else
			{
				count= _sqlconnection.Table<Av_Contact>().Select(t => t).Count();
			}

			return count;
		}

	}
}
