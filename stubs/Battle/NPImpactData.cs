// Stand-in for the battle engine: the base of a skill's NP node (an effect run on the release's targets).
using ETModel;

namespace ETHotfix
{
    public abstract class NPImpactData
    {
        public bool IsSelfTarget { get; set; }
        public ETRuntimeTree RuntimeTree { get; private set; }
        public ETRuntimeTree OwnerRuntimeTree => this.RuntimeTree;
        public virtual bool IsArray => false;

        // 主释放已禁用
        public bool UnAvailable => this.RuntimeTree.GetReleaseData(true)?.QueryBoolean("Disable") ?? false;

        public void Init(ETRuntimeTree tree)
        {
            this.RuntimeTree = tree;
            this.OnInit();
        }

        protected virtual void OnInit()
        {
        }

        public virtual async ETTask<bool> Execute(BaseBattleField battleField, long releaseID, SubUnit target)
        {
            return true;
        }

        // 逐个目标执行，释放者节点只对自己执行
        public virtual async ETTask<bool> DoArray(BaseBattleField battleField, long releaseID, LongArray targets)
        {
            if (this.IsSelfTarget)
            {
                return await this.DoTarget(battleField, releaseID, this.RuntimeTree.SubUnit);
            }
            for (int i = 0; i < (targets?.Length ?? 0); i++)
            {
                if (!await this.DoTarget(battleField, releaseID, battleField.GetUnit(targets[i])))
                {
                    return false;
                }
            }
            return true;
        }

        protected ETTask<bool> DoTarget(BaseBattleField battleField, long releaseID, SubUnit target)
        {
            return this.Execute(battleField, releaseID, target);
        }

        protected void RecordUnit(SubUnit target, bool isRecord, bool isMain)
        {
            if (target != null)
            {
                this.RuntimeTree.GetReleaseData(isMain)?.SetBoolean("U_" + target.Id2Key, isRecord);
            }
        }
    }
}
