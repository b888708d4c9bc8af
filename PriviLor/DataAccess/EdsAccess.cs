/*
 * Manages Av_Eds rows: it creates the table when missing, adds the ClientRowID column on table
 * updates, and reads rows singly, per client or as an upload batch. Only local rows tied to a
 * pregnancy and a client are uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriviLor.ServiceModels;
using SQLite;

namespace PriviLor.DataAccess
{
	internal class EdsAccess : AccessBase
	{
		public EdsAccess()
		{
		}

		public override void CreateTables()
		{
			base.CreateTables();

			if (!_sqlconnection.GetTableInfo("Av_Eds").Any())
			{
				_sqlconnection.CreateTable<Av_Eds>(CreateFlags.AutoIncPK);
			}
		}

		public override void UpdateTables()
		{
			base.UpdateTables();

			AddIntegerColumnIfNotExists(_sqlconnection, "Av_Eds", "ClientRowID", "INTEGER");
		}

		public Av_Eds GetItem(int id)
		{
			return _sqlconnection.Get<Av_Eds>(id);

		}

		public IEnumerable<Av_Eds> GetlAllItems(int clientId)
		{
			// Local rows for the client come first, then server rows. Union appends the second
			// list and drops repeated items.
			List<Av_Eds> localitems = _sqlconnection.Table<Av_Eds>()
					 .Where(t => t.ClientID == clientId && t.Local == true)
					 .ToList();


			List<Av_Eds> serviceitems = _sqlconnection.Table<Av_Eds>()
					 .Where(t => t.ClientID == clientId && t.Local == false)
					 .ToList();

			return localitems.Union(serviceitems);
		}

		internal List<Av_Eds> GetItemsToUpload()
		{
			// A Local row is uploaded only when both PregID and ClientID are above 0; for example,
			// a local row with ClientID 0 is held back.
			return _sqlconnection.Table<Av_Eds>()
				.Where(t => t.Local == true && t.PregID > 0 && t.ClientID > 0)
				.ToList();
		}

		/// <summary>
		/// With countLocal true only Local rows are counted; with false every Av_Eds row is
		/// counted.
		/// </summary>
		internal int Count(bool countLocal = true)
		{
			var count = 0;

			if(countLocal)
			{
				count = _sqlconnection.Table<Av_Eds>()
				.Where(t => t.Local == countLocal)
				.Count();
			}
			else
			{
				count= _sqlconnection.Table<Av_Eds>().Select(t => t).Count();
			}

			return count;
		}
	}

}
