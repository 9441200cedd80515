/*
 * Registers pooled CommonValueNotice types as value holders under fixed aliases and keeps a
 * name-indexed table of AppointerMethodParams. After Finish, an appoint on
 * IValueHolder<AppointerMethodParams> adds the held params to the table under their MethodName. An
 * appoint on IValueHolder<string, AppointerMethodParams> looks params up by the held string and
 * puts them in Result. Start creates the table, so these appoints rely on Start having run, and
 * Purge reclaims the table on Dispose.
 */
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using System.Collections.Generic;

namespace Jalnera.AppointerIOC.IOC
{
    public class ParamsContainer : ContainerIOC
    {
        private KeyValueList<string, AppointerMethodParams> mMethodParamMap;
        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim<string, AppointerMethodParams>(ref mMethodParamMap, true, true);
        }

        public override void Start()
        {
            base.Start();

            mMethodParamMap = new KeyValueList<string, AppointerMethodParams>();
            Register<CommonValueNotice<int>, IValueHolder<int>>("GetIntNotice", Pooling<CommonValueNotice<int>>.Instance);
            Register<CommonValueNotice<float>, IValueHolder<float>>("GetFloatNotice", Pooling<CommonValueNotice<float>>.Instance);
            Register<CommonValueNotice<string>, IValueHolder<string>>("GetStringNotice", Pooling<CommonValueNotice<string>>.Instance);
            Register<CommonValueNotice<int, bool>, IValueHolder<int, bool>>("GetIntNotice_R", Pooling<CommonValueNotice<int,bool>>.Instance);
            Register<CommonValueNotice<bool>, IValueHolder<bool>>("GetBoolNotice", Pooling<CommonValueNotice<bool>>.Instance);
            Register<CommonValueNotice<System.Action>, IValueHolder<System.Action>>("GetActionNotice", Pooling<CommonValueNotice<System.Action>>.Instance);
            Register<CommonValueNotice<Stack<IParamQueueItem>>, IValueHolder<bool>>("GetBoolNotice", Pooling<CommonValueNotice<bool>>.Instance);
            Register<CommonValueNotice<AppointerMethodParams>, IValueHolder<AppointerMethodParams>>("GetMethodParamsNotice", Pooling<CommonValueNotice<AppointerMethodParams>>.Instance);
            Register<CommonValueNotice<string, AppointerMethodParams>, IValueHolder<string, AppointerMethodParams>>("GetStringNotice_MethodParams", Pooling<CommonValueNotice<string, AppointerMethodParams>>.Instance);
        }

        public override void Finish()
        {
            base.Finish();
            // The third argument is the alias. With no appointerKey, the appointer name is derived
            // from the delegate through IOCManager.
            SetAppoint<IValueHolder<AppointerMethodParams>>(this, AddMethodParams, "GetMethodParamsNotice");
            SetAppoint<IValueHolder<string, AppointerMethodParams>>(this, GetMethodParamsByID, "GetStringNotice_MethodParams");
        }


        private void GetMethodParamsByID<I>(ref I target)
        {
            IValueHolder<string, AppointerMethodParams> binder = target as IValueHolder<string, AppointerMethodParams>;
            // Reads the key from GetValue and writes the match into Result on the same holder,
            // which reaches the caller through the ref target.
            binder.Result = mMethodParamMap[binder.GetValue()];
        }

        private void AddMethodParams<I>(ref I target)
        {
            AppointerMethodParams param = (target as IValueHolder<AppointerMethodParams>).GetValue();
            // The first params stored for a method name win. Later params with the same name are
            // not stored and get no Map reference to this table.
            if (!mMethodParamMap.IsContainsKey(param.MethodName))
            {
                mMethodParamMap[param.MethodName] = param;
                param.Map = mMethodParamMap;
            }
        }
    }
}
