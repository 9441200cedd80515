/*
 * Keeps a registry of ClientDatas keyed by NodeName, which other code fills and queries only
 * through notices. InitController creates the empty collection and, once the IOC containers are
 * ready, registers OnClientDataHandler for the add-or-remove and get notices. OnDestroy
 * unregisters it. One handler serves both notices and tells them apart by param.Name.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;


namespace Jalnera.Game
{
    public class GameDataController : GameController
    {
        private KeyValueList<string, ClientDatas> mClientDataCollection = null;

        public override int Name
        {
            get
            {
                return Consts.CONTROLLER_GAME_DATA;
            }
        }

        public override void InitController()
        {
            base.InitController();

            mClientDataCollection = new KeyValueList<string, ClientDatas>();

            IOCManager.OnContainersReady(OnContainersReady);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            IOCExtensions.RemoveNotices(OnClientDataHandler);
        }

        private void OnContainersReady()
        {


            IOCExtensions.AddNotices(OnClientDataHandler);
        }

        [RegisterNotification(Consts.NOTICE_ADD_OR_RM_CLIENT_DATA)]
        [RegisterNotification(Consts.NOTICE_GET_CLIENT_DATA)]
        private void OnClientDataHandler(ref INotice param)
        {
            if (param.Name == Consts.NOTICE_ADD_OR_RM_CLIENT_DATA)
            {
                ClientDatas _Datas = (param as IValueHolder<ClientDatas>).GetValue();

                // The same notice either adds or removes an entry. IsAddToDataController picks
                // which, and NodeName is the key in both cases.
                if (_Datas.IsAddToDataController)
                {
                    mClientDataCollection[_Datas.NodeName] = _Datas;
                }
                else
                {
                    mClientDataCollection.Remove(_Datas.NodeName);
                }
            }
            else if (param.Name == Consts.NOTICE_GET_CLIENT_DATA)
            {
                // The request carries the NodeName key as its string value. The matching
                // ClientDatas is written into Result, so the sender reads the answer back from the
                // same notice object.
                IValueHolder<string, ClientDatas> _DataRequest = param as IValueHolder<string, ClientDatas>;

                _DataRequest.Result = mClientDataCollection[((IValueHolder<string>)_DataRequest).GetValue()];
            }
        }
    }
}
