/*
 * Keeps job loot tables keyed by name and draws random reward lists from them. ConvertToDictionary
 * caches each table's lottery and builds the lookup. Until it runs, the constructor's empty
 * dictionary makes every draw return an empty list.
 */
using System;
using System.Collections.Generic;
using Scripts.Models.Settings.Jobs.Loot;

namespace Scripts.Models.Settings.Jobs
{
    [Serializable]
    public class JobsLootCollectionModel
    {
        public JobsLootCollectionModel()
        {
            DropTables = new JobsLootModel[0];
            DropTablesCollection = new Dictionary<string, JobsLootModel>();
        }

        public Dictionary<string, JobsLootModel> DropTablesCollection { get; private set; }

        public JobsLootModel[] DropTables;

        public void ConvertToDictionary()
        {
            DropTablesCollection = new Dictionary<string, JobsLootModel>();

            foreach (var dropTable in DropTables)
            {
                dropTable.Cache();

                // Indexer assignment lets a later table with the same Name replace an earlier one
                // instead of throwing.
                DropTablesCollection[dropTable.Name] = dropTable;
            }
        }

        public List<JobsDropTableModel> GetRandomJobsDropTable(string id)
        {
            if (DropTablesCollection.ContainsKey(id))
            {
                return DropTablesCollection[id].GetRandom();
            }
            
            return new List<JobsDropTableModel>();
        }
    }
}
