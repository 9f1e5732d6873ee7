/*
 * Gives one shared instance per class type T, created by the static initialiser of that closed
 * generic type.
 */
namespace ETModel
{
    /// <summary>
    /// 全局唯一实体
    /// </summary>
    public static class SingleEntity<T> where T : class, new()
    {
        public static T Instance { get; } = new T();
    }
}
