/*
 * Indexes job templates by ID and prepares each template's requirement lotteries in the same pass,
 * so ConvertToDictionary must run before templates are looked up or drawn from. Lookups return
 * null for unknown, null or empty IDs.
 */
using System;
using System.Collections.Generic;
using Scripts.Models.Settings.Jobs.Templates;

namespace Scripts.Models.Settings.Jobs
{
    [Serializable]
    public class JobsTemplatesCollectionModel
    {
        public JobsTemplatesCollectionModel()
        {
            JobTemplates = new JobTemplateModel[0];
            JobTemplatesCollection = new Dictionary<string, JobTemplateModel>();
        }

        public Dictionary<string, JobTemplateModel> JobTemplatesCollection { get; private set; }
        
        public JobTemplateModel[] JobTemplates;

        
        public void ConvertToDictionary()
        {
            JobTemplatesCollection = new Dictionary<string, JobTemplateModel>();
            foreach (var template in JobTemplates)
            {
                // A repeated ID keeps the last template, but every template, including one later
                // replaced, still has its Requirements initialized.
                JobTemplatesCollection[template.ID] = template;
                
                template.Requirements.Initialize();
            }
        }

        public JobTemplateModel GetTemplateById(string id)
        {
            // This guard also keeps a null id away from ContainsKey, which throws on null keys.
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            
            return JobTemplatesCollection.ContainsKey(id) ? JobTemplatesCollection[id] : null;
        }
    }
}
