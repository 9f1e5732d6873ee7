/*
 * Question bank row: Theme ties the row to an activity id, and Id is the question value stored in
 * a round.
 */
namespace ETModel
{
    // 情人节答题题库：Answer是正确选项的值(1-4)
    public class ThemeQuestionPoolConfig : IConfig
    {
        public int Id { get; set; }

        public int Theme { get; set; }

        public int Answer { get; set; }
    }
}
