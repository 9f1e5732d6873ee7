/*
 * Routes message 1904 to ThemeComponentSystem.CMD_MARKET_STARDRAW with the shared ThemeComponent,
 * the calling role and its arguments.
 */
using ETModel;
namespace ETHotfix
{
	public class CMD_MARKET_STARDRAW : RoleCommand
	{
		public override ushort GetMsgID()
		{
			return 1904;
		}

		public override ETTask<DData> ProcessCommand(Role role, DData args)
		{
			return ThemeComponentSystem.CMD_MARKET_STARDRAW(SingleComponent<ThemeComponent>.Instance, role, args);
		}
	}
}
