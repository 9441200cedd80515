/*
 * A pooled open-argument for the date picker: it names the "DatePicker" UI and its asset bundle,
 * and it carries the confirm and cancel callbacks. Create borrows an instance from the pool and
 * Clean returns it. Revert clears every callback and override, so a reused instance starts empty.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using System;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class DatePickerArg : IUIEventArg, IPoolItem
    {
        /// <summary>
        /// The name is fixed, and assigned values are discarded.
        /// </summary>
        public string UIName
        {
            get
            {
                return "DatePicker";
            }
            set
            {

            }
        }
        public string UIABName
        {
            get
            {
                // The bundle name is built by Consts.GetUIABName on each read.
                return Consts.GetUIABName("ui_datepicker_widget", true);
            }
            set
            {

            }
        }
        public Action<INotice> LoadedCallBack { get; set; }

        public UnityAction<int,int,int> OnConfirm { get; private set; }
        public UnityAction OnCancel { get; private set; }
        public string UINameOverride { get; set; }

        public static DatePickerArg Create(UnityAction<int,int,int> onConfirm, UnityAction onCancel = null)
        {
            DatePickerArg arg = Pooling<DatePickerArg>.From();
            arg.OnConfirm = onConfirm;
            arg.OnCancel = onCancel;
            return arg;
        }

        public void Clean()
        {
            Pooling<DatePickerArg>.To(this);
        }

        public void Revert()
        {
            OnConfirm = null;
            OnCancel = null;
            LoadedCallBack = null;
            UINameOverride = null;
        }
    }
}
