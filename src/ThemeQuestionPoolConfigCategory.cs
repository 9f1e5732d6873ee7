/*
 * Filters the question bank by activity id. The lists feed ValentineQuestion rounds.
 */
using System.Collections.Generic;

namespace ETModel
{
    public class ThemeQuestionPoolConfigCategory : ConfigCategory<ThemeQuestionPoolConfigCategory, ThemeQuestionPoolConfig>
    {
        public ThemeQuestionPoolConfig GetConfig(int themeId, int qValue)
        {
            // Null when no row of that theme has this Id.
            return this.GetAll().Find(config => config.Theme == themeId && config.Id == qValue);
        }

        public List<int> GetQuestions(int themeId)
        {
            // Order follows GetAll; ValentineQuestion shuffles the result itself.
            return this.GetAll().FindAll(config => config.Theme == themeId).ConvertAll(config => config.Id);
        }

        // 一轮最多答几题
        public int GetMaxIndex(int themeId)
        {
            // Equals the length of GetQuestions for the same theme.
            return this.GetAll().FindAll(config => config.Theme == themeId).Count;
        }
    }
}
