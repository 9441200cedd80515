/*
 * Builds the parents-center menu entrance in Start and, once every container reports ready, hands
 * it to FinessECS as a component of the "MenusSystem". Finish registers GetParentsCenterNetData as
 * a command appoint, and that appoint fills a resolved NetSendNotice with GET parameters and
 * success and failure callbacks.
 */
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.IOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.IOC;
using Entrance = Jalnera.Applications.IOC.MenuEntrance;

namespace Jalnera.Game
{
    public class ParentsCenterContainer : ContainerIOC
    {

        #region Field
        private MenuEntrance mMenu;
        #endregion

        public override void Start() 
        {
            base.Start();
            mMenu = new Entrance(Consts.GetUIABName("ui_parent_center", true),
                "ParentCenterEntranceWidget", "ParentCenterPage", "MenusSystem");
            // The ECS update is deferred to the ready callback so that it runs only after all
            // containers have started, not during this container's own Start.
            IOCManager.OnContainersReady(OnContainersReady);
        }

        private void OnContainersReady()
        {
            // The entity is named after the entrance's UI name, and mMenu is its only component.
            FinessECS.UpdateEntitas(mMenu.EntranceUIName,
                new string[] { "MenusSystem" }, new IEntitasComponent[] { mMenu });
        }

        public override void Finish()
        {
            base.Finish();
            SetAppoint<ICommandParam>(this, GetParentsCenterNetData);
        }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_SEND, NetSendCommand.SUB_SEND_GET, 4, "NetSendNotice", true)]
        private void GetParentsCenterNetData<I>(ref I target) {
            INetSendNotice notice = Resolve<ICommandParam>("NetSendNotice") as INetSendNotice;
            notice.GETParam = GetParentsCenterNetParam();
            notice.Action = string.Empty;
            notice.IsSend = true;
            notice.OnSuccess = OnGetParentsCenterDataSuccess;
            notice.OnFailed = OnGetParentsCenterDataFailed;
            target = (I)(object)notice;
        }

        private void OnGetParentsCenterDataFailed(JSONObject obj) {

        }

        private void OnGetParentsCenterDataSuccess(JSONObject obj) {

        }
        private KeyValueList<string, string> GetParentsCenterNetParam() {
            return null;
        }
    }
}
