namespace ETModel
{
    /// <summary>
    /// 邮件组件，邮件命令挂在它上面（MailComponentSystem）；邮件存在角色存档里
    /// </summary>
    public class MailComponent
    {
    }
}
