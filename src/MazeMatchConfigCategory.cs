/*
 * Maze match table with a lookup choosing the row for a given battle number.
 */
namespace ETModel
{
    public class MazeMatchConfigCategory : ConfigCategory<MazeMatchConfigCategory, MazeMatchConfig>
    {
        /// <summary>
        /// 该层该级的行中BattleNo不超过battleNo的最后一行
        /// </summary>
        public MazeMatchConfig GetConfig(int storey, int battleLevel, int battleNo)
        {
            // FindLast relies on file order: with rows at BattleNo 1 and 4, battle 3 gets the
            // first, battle 5 the second, and battle 0 gets null.
            return this.GetAll().FindLast(c => c.Storey == storey && c.BattleLevel == battleLevel && c.BattleNo <= battleNo);
        }
    }
}
