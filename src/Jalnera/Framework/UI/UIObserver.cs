/*
 * Observer whose Notify first invokes the general callback, then passes the notice's IView and the
 * stored bundle name list to the load callback. It then clears both callbacks and the list, so
 * later notifies reach neither callback. Clean drops only the general callback.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.UI
{
    public class UIObserver : IObserver
    {
        Action<INotice> mCallBack;
        Action<IView, List<string>> mLoadedABList;
        public UIObserver(Action<INotice> callBack, Action<IView, List<string>> loadedABList)
        {
            mCallBack = callBack;
            mLoadedABList = loadedABList;
        }

        public List<string> ABNameListParam { get; set; }
        
        public void Clean()
        {
            mCallBack = null;
        }

        public void Notify(INotice body = null)
        {
            mCallBack?.Invoke(body);
            IView ui = (body as IValueHolder<IView>).GetValue();
            mLoadedABList?.Invoke(ui, ABNameListParam);
            mCallBack = null;
            ABNameListParam = null;
            mLoadedABList = null;
        }
    }
}
