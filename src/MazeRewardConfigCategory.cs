/*
 * Maze reward table whose lookup returns the first row matching both type and storey, or null.
 */
namespace ETModel
{
    public class MazeRewardConfigCategory : ConfigCategory<MazeRewardConfigCategory, MazeRewardConfig>
    {
        public MazeRewardConfig GetConfig(int type, int storey)
        {
            return this.GetAll().Find(c => c.Type == type && c.Storey == storey);
        }
    }
}
