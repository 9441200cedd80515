/*
 * Pooled UI argument that opens the agreement page for a chosen AgreementType. Create takes an
 * instance from the pool and sets the type, Clean returns it to the pool, and Revert resets the
 * type to User for the next use.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 协议页的参数：要显示的协议
    /// </summary>
    public class AgreementArg : IUIEventArg, IPoolItem
    {
        public AgreementType Type;

        /// <summary>
        /// UIName and UIABName are fixed; their setters discard any assigned value.
        /// </summary>
        public string UIName { get { return Consts.UI_PAGE_AGREEMENT; } set { } }
        public string UIABName { get { return Consts.GetUIABName(Consts.KEY_AB_PAGE_AGREEMENT, true); } set { } }
        public string UINameOverride { get; set; }
        public Action<INotice> LoadedCallBack { get; set; }

        public static AgreementArg Create(AgreementType type)
        {
            AgreementArg arg = Pooling<AgreementArg>.From();
            arg.Type = type;
            return arg;
        }

        public void Clean()
        {
            Pooling<AgreementArg>.To(this);
        }

        public void Revert()
        {
            Type = AgreementType.User;
        }
    }
}
