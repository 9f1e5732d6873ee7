// Stand-in for the battle engine: an ability that holds one value.
namespace ETModel
{
    public class ValueAbility
    {
        public Fix64 Value { get; set; }

        public void SetValue(Fix64 v)
        {
            this.Value = v;
        }
    }
}
