using System.Collections.Generic;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
	/// <summary>
	/// Base for the ChildPage form parts. Each type registers its first instance by type name, so
	/// parts can find each other through GetInfo.
	/// </summary>
	public abstract class IChildInfo : MonoBehaviour
	{
		static Dictionary<string, IChildInfo> mRegisterList = new Dictionary<string, IChildInfo>(); 

		public UnityAction<bool> onHandle;
		public UnityAction<bool> onEnd;

		public bool IsVisable
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public string ClientChildID
		{
			get;
			set;
		}
		public string ClientUserID
		{
			get;
			set;
		}

		public ProfileProxy Proxy
		{
			get;
			private set;
		}

		public virtual void Init()
		{
			// The first live instance of each type wins. Later instances are not registered while
			// it lives; once it is destroyed, the next instance to run Init takes its place.
			if (!mRegisterList.ContainsKey(GetType().Name) || mRegisterList[GetType().Name] == null) {
				mRegisterList[GetType ().Name] = this;
			}
			Proxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>();
		}

		public virtual void CheckSuitable()
		{
		}

		public void UpdateState()
		{
			SendDataToServer();
		}

		/// <summary>
		/// Returns null when no part of type T has run Init.
		/// </summary>
		protected T GetInfo<T>() where T : IChildInfo
		{
			var name = typeof(T).Name; 
			if (mRegisterList.ContainsKey (name)) {
				return mRegisterList [name] as T;
			}
			return null;
		}

		protected virtual void SendDataToServer()
		{
		}
	}
}
