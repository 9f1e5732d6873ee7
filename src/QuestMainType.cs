/*
 * Quest main type ids; Assist is the single value defined.
 */
namespace ETModel
{
    public enum QuestMainType
    {
        Assist = 1,
    }
}
