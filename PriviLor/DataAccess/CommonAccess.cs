/*
 * Creates the shared result, serology, EDS, baby and midwife-profile tables when they are missing,
 * and reads their rows for a client. Babies, test results and serology are filtered on ClientID,
 * while lab results come back for every client. The midwife profile received from the server
 * replaces whatever profile is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriviLor.ClientModels;
using PriviLor.ServiceModels;
using SQLite;
using Xamarin.Forms;

namespace PriviLor.DataAccess
{
	internal class CommonAccess : AccessBase
	{
        public override void CreateTables()
		{
			base.CreateTables();

			if(!_sqlconnection.GetTableInfo("Av_TestResult").Any())
			{
				_sqlconnection.CreateTable<Av_TestResult>(CreateFlags.AutoIncPK);
			}
			if(!_sqlconnection.GetTableInfo("Av_LabResult").Any())
			{
				_sqlconnection.CreateTable<Av_LabResult>(CreateFlags.AutoIncPK);
			}
			if(!_sqlconnection.GetTableInfo("Av_Serology").Any())
			{
				_sqlconnection.CreateTable<Av_Serology>(CreateFlags.AutoIncPK);
			}
			if(!_sqlconnection.GetTableInfo("Av_Eds").Any())
			{
				_sqlconnection.CreateTable<Av_Eds>(CreateFlags.AutoIncPK);
			}
			if(!_sqlconnection.GetTableInfo("Av_Baby").Any())
			{
				_sqlconnection.CreateTable<Av_Baby>(CreateFlags.AutoIncPK);
            }
            // An Av_Baby table made before isNZ existed gets the column here.
            AddTextColumnIfNotExists(_sqlconnection, "Av_Baby", "isNZ", "TEXT");
			if(!_sqlconnection.GetTableInfo("MidwifeProfile").Any())
			{
				_sqlconnection.CreateTable<MidwifeProfile>(CreateFlags.AutoIncPK);
			}
		}

		public IEnumerable<Av_Baby> GetAllBabies(int clientId)
		{
			return _sqlconnection.Table<Av_Baby>()
							.Where(t => t.ClientID == clientId)
							.ToList();
		}

		public IEnumerable<Av_TestResult> GetAllTestResults(int clientId)
		{
			return _sqlconnection.Table<Av_TestResult>()
							.Where(t => t.ClientID == clientId)
							.ToList();
		}

		/// <summary>
		/// Lab results are not filtered by client; all rows are returned ordered by Firstname.
		/// </summary>
		public IEnumerable<Av_LabResult> GetAllAv_LabResults()
		{
			return _sqlconnection.Table<Av_LabResult>()
							.Select(t => t)
							.OrderBy(x => x.Firstname)
							.ToList();
		}

        public IEnumerable<Av_Serology> GetAllAv_Serology(int clientId)
		{
			return _sqlconnection.Table<Av_Serology>()
							.Where(t => t.ClientID == clientId)
							.ToList();
		}

		//Service Only - Used To get all from server
		public async Task<int> InsertMidwifeProfileFromService(MidwifeProfile item)
		{
			var result = 0;

			// DeleteAll returns the number of rows removed, which is never negative. The insert
			// therefore always follows unless the delete throws, and the table ends holding only
			// this profile. The result is the count from InsertAsync.
			if (_sqlconnection.DeleteAll<MidwifeProfile>() >= 0)
			{
				result = await _sqlAsyncConnection.InsertAsync(item);
			}

			return result;
		}
	}
}
