/*
 * Manages care plan rows and the list of default care plan topics in the local SQLite store,
 * creating both tables when they are absent. A topic counts as done for a client when one of the
 * client's care plans has a CPTopic equal to the topic's ID. GetMissingTopics and HasMissingTopics
 * both rest on that rule.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace PriviLor.DataAccess
{
    class CarePlanAccess : AccessBase
    {
        public CarePlanAccess() : base() { }

        public override void CreateTables()
        {
            base.CreateTables();


            var tableInfo = _sqlconnection.GetTableInfo("Av_CarePlan");
            if (!(tableInfo.Any()))
            {
                _sqlconnection.CreateTable<ServiceModels.Av_CarePlan>(CreateFlags.AutoIncPK);
            }

           tableInfo =_sqlconnection.GetTableInfo("Av_CarePlanDefaultComment");
            if (!(tableInfo.Any()))
            {
                _sqlconnection.CreateTable<ServiceModels.Av_CarePlanDefaultComment>(CreateFlags.AutoIncPK);
            }
        }

        public IEnumerable<ServiceModels.Av_CarePlan> GetlAllItems(int clientId)
        {
            return _sqlconnection.Table<ServiceModels.Av_CarePlan>().Where(t => t.ClientID == clientId).OrderBy(t => t.Description).ToList();
        }

        public IEnumerable<ServiceModels.Av_CarePlanDefaultComment> GetMissingTopics(int clientId)
        {
            var cpTopics = _sqlconnection.Table<ServiceModels.Av_CarePlanDefaultComment>().ToList();
            var cpItems = _sqlconnection.Table<ServiceModels.Av_CarePlan>().Where(u => u.ClientID == clientId).ToList();

            var missingTopics = new List<ServiceModels.Av_CarePlanDefaultComment>();
            // For example, with topics 1, 2 and 3 and client plans holding CPTopic 1 and 3, only
            // topic 2 is returned.
            foreach (var t in cpTopics)
            {
                if (!cpItems.Any(u => u.CPTopic == t.ID))
                    missingTopics.Add(t);
            }

            return missingTopics;
        }

        public bool HasMissingTopics(int clientId)
        {
            var topics = _sqlconnection.Table<ServiceModels.Av_CarePlanDefaultComment>().ToList();
            var doneTopics = _sqlconnection.Table<ServiceModels.Av_CarePlan>().Where(u => u.ClientID == clientId).ToList();

            var missingTopics = false;
            // Stops at the first topic with no matching plan; with no topics at all the result is
            // false.
            foreach (var c in topics)
            {
                if (!doneTopics.Any(u => u.CPTopic == c.ID))
                {
                    missingTopics = true;
                    break;
                }
            }

            return missingTopics;
        }

        internal List<ServiceModels.Av_CarePlan> GetItemsToUpload()
        {
            // Only local rows with a positive ClientID and a positive PregID are offered for
            // upload.
            return _sqlconnection.Table<ServiceModels.Av_CarePlan>().Where(u => u.Local && u.ClientID > 0 && u.PregID > 0).ToList();
        }
    }
}
