/*
 * Keeps development-profile rows in Av_DevProfile. It creates the table when missing, reads one
 * row by primary key or all rows for a client, and lists or counts the rows marked Local for
 * upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriviLor.ServiceModels;
using SQLite;

namespace PriviLor.DataAccess
{
	internal class DevprofileAccess : AccessBase
	{
		public DevprofileAccess()
		{
		}

		public override void CreateTables()
		{
			base.CreateTables();

			if (!_sqlconnection.GetTableInfo("Av_DevProfile").Any())
			{
				_sqlconnection.CreateTable<Av_DevProfile>(CreateFlags.AutoIncPK);
			}
		}

		public Av_DevProfile GetItem(int rowId)
		{
			// Get looks the row up by its primary key.
			Av_DevProfile item = _sqlconnection.Get<Av_DevProfile>(rowId);
			return item ?? new Av_DevProfile();
		}

		public IEnumerable<Av_DevProfile> GetlAllItems(int clientId)
		{
			// The local and server groups are each sorted by PNDate, newest first. Union then puts
			// the local rows ahead of the server rows and drops repeated items.
			List<Av_DevProfile> localitems = _sqlconnection.Table<Av_DevProfile>()
					 .Where(t => t.ClientID == clientId && t.Local == true)
					 .OrderByDescending(t => t.PNDate)
					 .ToList();


			List<Av_DevProfile> serviceitems = _sqlconnection.Table<Av_DevProfile>()
					 .Where(t => t.ClientID == clientId && t.Local == false)
					 .OrderByDescending(t => t.PNDate)
					 .ToList();

			return localitems.Union(serviceitems);
		}

		internal List<Av_DevProfile> GetItemsToUpload()
		{
			// Every Local profile is included, with no check on ClientID.
			return _sqlconnection.Table<Av_DevProfile>()
				.Where(t => t.Local == true)
				.ToList();
		}

		internal int Count()
		{
			// Counts only Local rows; unlike the other access classes, it has no option to count
			// every row.
			return _sqlconnection.Table<Av_DevProfile>()
				.Where(t => t.Local == true)
				.Count();
		}




	}
}
