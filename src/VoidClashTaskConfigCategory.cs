/*
 * Looks up VoidClashTaskConfig rows that share a Group value.
 */
using System.Collections.Generic;

namespace ETModel
{
    public class VoidClashTaskConfigCategory : ConfigCategory<VoidClashTaskConfigCategory, VoidClashTaskConfig>
    {
        // 同组的任务，没有时为null
        public List<VoidClashTaskConfig> GetTasks(int group)
        {
            // FindAll builds a new list in GetAll order, which may be empty.
            List<VoidClashTaskConfig> tasks = this.GetAll().FindAll(config => config.Group == group);
            return tasks.Count > 0 ? tasks : null;
        }
    }
}
