/*
 * Carries login data as an entity component that the net system picks up. Its constructor creates
 * a GameObject named after SearchName, and SetEntitas parents it under an entity once.
 * LoginByNormal fills the credentials from a NetLoginInfo, marks the component valid and flags
 * NetSystem as changed.
 */
namespace Jalnera.Game
{
    using Jalnera.Applications.Interfaces;
    using Jalnera.Framework.Interfaces;
    using UnityEngine;

    public class NetLoginInfoComponent : IEntitasComponent, IDispose
    {
        /// <summary>
        /// Values for loginType; LoginByNormal sets LOGIN_TYPE_NORMAL, which is also the field's
        /// default.
        /// </summary>
        public const int LOGIN_TYPE_NORMAL = 0;
        public const int LOGIN_TYPE_ACCESS_TOKEN = 1;
        public const int LOGIN_TYPE_AUTO_BY_ACCESS_TOKEN = 2;

        public string EntitasComponentName { get; } = "NetLoginComponent";
        public int loginType = 0;
        public bool isCertAutoLogin = false;
        public string accountID;
        public string cellPhone;
        public string password;
        public string msgCode;
        public string wechatCode;
        public string accessToken;

        public NetLoginInfoComponent()
        {
            this.SearchName = "NetLogin";
            this.gameObject = new GameObject();
            this.gameObject.name = this.SearchName;
        }

        /// <summary>
        /// Copies phone, message code, wechatCode and password, taking cellPhoneForAutoLogin
        /// instead of cellPhone when isAutoLogin is set; accountID, accessToken and isCertAutoLogin
        /// keep their values.
        /// </summary>
        public void LoginByNormal(ref NetLoginInfo info)
        {
            this.loginType = LOGIN_TYPE_NORMAL;
            if (info.isAutoLogin)
            {
                this.cellPhone = info.cellPhoneForAutoLogin;
            }
            else
            {
                this.cellPhone = info.cellPhone;
            }
            
            this.msgCode = info.msgCode;
            this.wechatCode = info.wechatCode;
            this.password = info.password;
            this.Vaild = true;
            FinessECS.SystemChanged("NetSystem");
        }

        public void Dispose()
        {
            GameObject.Destroy(this.gameObject);
            this.gameObject = null;
            this.Entitas = null;
        }

        public int GetInstanceID()
        {
            return this.gameObject.GetInstanceID();
        }

        public void SetEntitas(GameObject target)
        {
            // Only the first call made while the component still has its object attaches; later
            // calls leave Entitas and the parent unchanged.
            if (this.Entitas == null && this.gameObject != null && this.gameObject.transform != null)
            {
                this.Entitas = target;
                this.gameObject.transform.SetParent(target.transform);
            }
        }

        public string SearchName { get; private set; }

        public GameObject Entitas { get; private set; }

        public GameObject gameObject { get; private set; }

        public bool Vaild { get; set; }
    }

}
