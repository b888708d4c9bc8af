/*
 * Keeps the local SQLite store of clients: it creates the Av_Client table, adds newer columns to
 * it before each insert, reads clients singly or all together, and gathers rows marked Local for
 * upload. A client's antenatal visits, postnatal visits, notes and care plans point to it through
 * ClientRowID, which holds the client's local RowId. Deleting a local client therefore removes
 * those rows in one transaction, and preparing an upload attaches them to the client object. Reads
 * use the synchronous connection and inserts the async one, both inherited from AccessBase.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PriviLor.ClientModels;
using PriviLor.ServiceModels;
using SQLite;
using Xamarin.Forms;

namespace PriviLor.DataAccess
{
	internal class ClientAccess : AccessBase
	{
		public ClientAccess()
		{
		}

		public override void CreateTables()
		{
			base.CreateTables();

			// GetTableInfo returns the table's columns, so an empty result means the table does
			// not exist yet and only then is it created.
			if (!_sqlconnection.GetTableInfo("Av_Client").Any())
			{
				_sqlconnection.CreateTable<Av_Client>(CreateFlags.AutoIncPK);
			}
			_sqlconnection.CreateTable<MidwifeProfile>(CreateFlags.AutoIncPK);
		}

		/// <summary>
		/// Adds each listed column to Av_Client when it is absent, so a table created before these
		/// fields existed can still take rows that carry them. It runs before every insert in this
		/// class, not once at start-up. Local, Gravida and Parity are integer columns and the rest
		/// are text.
		/// </summary>
		private void CreateNewColumns()
		{
			AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "Allergies", "TEXT");
			AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "Medication", "TEXT");
			AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "Address1", "TEXT");
			AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "Address2", "TEXT");
			AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "Address3", "TEXT");
			AddIntegerColumnIfNotExists(_sqlconnection, "Av_Client", "Local", "INTEGER");
            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Client", "Gravida", "INTEGER");
            AddIntegerColumnIfNotExists(_sqlconnection, "Av_Client", "Parity", "INTEGER");

            AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "AgreedEDDAsDateTime", "TEXT");
			AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "DOBAsDateTime", "TEXT");
			AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "LMPAsDateTime", "TEXT");

            AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "Partname", "TEXT");
            AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "GPName", "TEXT");
            AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "Weight", "TEXT");
            AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "Height", "TEXT");
            AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "HeightWeight", "TEXT");
            AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "isAU", "TEXT");
            AddTextColumnIfNotExists(_sqlconnection, "Av_Client", "isNZ", "TEXT");
        }

		//Service Only - Used To get all from server
		public override async Task<int> InsertFromServiceAsync<T>(IEnumerable<T> items, bool deleteAllFirst = true)
		{
			var response = 0;

			// With deleteAllFirst the server list replaces every stored client, as in AccessBase;
			// without it the list is added to the clients already stored.
			if (!deleteAllFirst || await _sqlAsyncConnection.DeleteAllAsync<Av_Client>() >= 0)
			{
				CreateNewColumns();
				response = await _sqlAsyncConnection.InsertAllAsync(items);
			}

			// The number of rows inserted.
			return response;
		}

		//Just insert the local item
		public override async Task<int> CreateLocalItemAsync<T>(T item)
		{
			CreateNewColumns();
			return await _sqlAsyncConnection.InsertAsync(item);
		}

		//Delete Local Client and all the other local items
		public override int DeleteLocalItem<T>(int localRowId)
		{
			// The deletes run in one transaction. The client's local antenatal visits, postnatal
			// visits, notes and care plans are removed first, matched by ClientRowID against the
			// client's RowId, and then the client row itself. An exception rolls back all of them.
			// Child rows not marked Local are left in place.
			_sqlconnection.BeginTransaction();

			var response = 0;

			try
			{
				response = _sqlconnection.Table<Av_Antenatal>()
											.Delete(t => t.Local == true && localRowId == t.ClientRowID);

				response = _sqlconnection.Table<Av_PNVisit>()
											.Delete(t => t.Local == true && localRowId == t.ClientRowID);

				response = _sqlconnection.Table<Av_Note>()
											.Delete(t => t.Local == true && localRowId == t.ClientRowID);

				response = _sqlconnection.Table<Av_CarePlan>()
											.Delete(t => t.Local == true && localRowId == t.ClientRowID);

				// Each Delete overwrites response, so it ends as the number of Av_Client rows
				// removed: 1 when the RowId exists, 0 when it does not.
				response = _sqlconnection.Table<Av_Client>()
											.Delete(u => u.RowId == localRowId);

				_sqlconnection.Commit();
			}
			catch (Exception)
			{
				_sqlconnection.Rollback();
			}

			return response;
		}

		/// <summary>
		/// Returns a single item
		/// </summary>
		/// <param name="id">Client ID</param>
		/// <returns>Av_Client</returns>
		public Av_Client GetItem(int id)
		{
			// Looks the client up by ClientID, not by the local RowId used in GetItemByRowId.
			// First throws when no row matches rather than returning null.
			return _sqlconnection.Table<Av_Client>()
								.Where(t => t.ClientID == id)
								.First();
		}

		/// <summary>
		/// Returns a single item
		/// </summary>
		/// <param name="rowId">RowId</param>
		/// <returns>Av_Client</returns>
		public Av_Client GetItemByRowId(int rowId)
		{
			// First throws when no client has this RowId.
			return _sqlconnection.Table<Av_Client>()
								.Where(t => t.RowId == rowId)
								.First();
		}

		public IEnumerable<Av_Client> GetlAllItems()
		{
			// Passing a comparer selects LINQ's in-memory OrderBy, so every client is loaded first
			// and then sorted by first name without regard to case, e.g. "anna" before "Ben".
			List<Av_Client> clients = _sqlconnection.Table<Av_Client>().OrderBy(u => u.FirstName, StringComparer.OrdinalIgnoreCase).ToList();

			// One AttachmentAccess serves the whole loop and is disposed after it. HasGrowthChart
			// is set from whether attachments exist for each client's ClientID.
			using (var attachmentAccess = new AttachmentAccess())
			{
				foreach (Av_Client clientItem in clients)
				{
					clientItem.HasGrowthChart = attachmentAccess.HasItems(clientItem.ClientID);
				}
			}

			return clients;
		}


		public DateTime? GetEdd(int clientid)
		{
			DateTime edd;
			// First throws if no client has this ClientID.
			var client = _sqlconnection.Table<Av_Client>()
								.Where(t => t.ClientID == clientid)
                                .First();

            // The stored text must match "dd/MM/yyyy hh:mm" exactly, with a 12-hour hour, e.g.
            // "05/03/2024 02:30". On a mismatch edd is DateTime.MinValue, which is returned
            // rather than null.
            DateTime.TryParseExact(client.DTAgreedEDD, "dd/MM/yyyy hh:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out edd);

            return edd;
		}

        
        /// <summary>
        /// Finds the midwife through the stored profile's MidWifeID. It returns null when there is
        /// no profile, or when no Av_Midwife row has that id.
        /// </summary>
        public Av_Midwife GetMidWife()
		{
			var profile = GetMidwifeProfile();

			if(profile != null)
			{
				int midWifeId = profile.MidWifeID;
				var midwives = _sqlconnection.Table<Av_Midwife>()
									.Where(t => t.MidWifeID == midWifeId);

				if (midwives.Any())
				{
					return midwives.First();
				}
			}

			return null;
		}

        internal List<Av_Client> GetItemsToUpload()
        {
            // Builds the upload batch from clients marked Local. Each one gets four lists of its
            // Local child rows, matched on ClientRowID equal to its RowId, at the cost of four
            // queries per client. Local child rows of clients not marked Local are not collected
            // here.
            List<Av_Client> clients = _sqlconnection.Table<Av_Client>()
                .Where(t => t.Local == true)
                .ToList();

            foreach(var client in clients)
            {
                //antenatal visits
                List<Av_Antenatal> antenatals = _sqlconnection.Table<Av_Antenatal>()
                                .Where(t => t.Local == true && client.RowId == t.ClientRowID)
                                .ToList();

                client.NewAntenatals = antenatals;

                //postnatal visits
                List<Av_PNVisit> pvisits = _sqlconnection.Table<Av_PNVisit>()
                                .Where(t => t.Local == true && client.RowId == t.ClientRowID)
                                .ToList();

                client.NewPostnatalVisits = pvisits;

                //notes
                List<Av_Note> notes = _sqlconnection.Table<Av_Note>()
                                .Where(t => t.Local == true && client.RowId == t.ClientRowID)
                                .ToList();

                client.NewNotes = notes;

                //care plans
                List<Av_CarePlan> cplans = _sqlconnection.Table<Av_CarePlan>()
                                .Where(t => t.Local == true && client.RowId == t.ClientRowID)
                                .ToList();

                client.NewCarePlans = cplans;
            }

            return clients;
        }

		/// <summary>
		/// With countLocal true only rows marked Local are counted; with false every client row is
		/// counted.
		/// </summary>
		internal int Count(bool countLocal = true)
		{
			var count = 0;

			if(countLocal)
			{
				count = _sqlconnection.Table<Av_Client>()
				.Where(t => t.Local == countLocal)
				.Count();
			}
			else
			{
				count= _sqlconnection.Table<Av_Client>().Select(t => t).Count();
			}

			return count;
		}

	}
}
