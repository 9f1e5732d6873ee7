namespace ETModel
{
    /// <summary>
    /// 活动组件，活动命令挂在它上面（ThemeComponentSystem）
    /// </summary>
    public class ThemeComponent
    {
    }
}
