/*
 * Contract for config rows: each exposes the integer Id used by ConfigCategory.Get.
 */
namespace ETModel
{
    public interface IConfig
    {
        int Id { get; }
    }
}
