/*
 * Generic lazily loaded config table: the first read of Instance builds the concrete category,
 * reads Config/<TConfig type name>.json under the app base directory and deserializes it as a
 * list. Later reads return the same cached object, and Get scans that list for a matching Id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace ETModel
{
    /// <summary>
    /// 配置表：第一次用时从输出目录的Config/配置名.json读入
    /// </summary>
    public abstract class ConfigCategory<TCategory, TConfig> where TCategory : ConfigCategory<TCategory, TConfig>, new() where TConfig : IConfig
    {
        private static TCategory instance;

        public static TCategory Instance
        {
            get
            {
                if (instance == null)
                {
                    // If reading or parsing throws, instance stays null, so the next access tries
                    // the load again.
                    TCategory category = new TCategory();
                    string path = Path.Combine(AppContext.BaseDirectory, "Config", typeof(TConfig).Name + ".json");
                    category.configs = JsonConvert.DeserializeObject<List<TConfig>>(File.ReadAllText(path));
                    instance = category;
                }
                return instance;
            }
        }

        private List<TConfig> configs;

        public List<TConfig> GetAll()
        {
            return this.configs;
        }

        public TConfig Get(int id)
        {
            // Find returns the first row with the id, or default(TConfig) (null for classes) when
            // none matches; rows duplicating an earlier id are never returned.
            return this.configs.Find(config => config.Id == id);
        }
    }
}
