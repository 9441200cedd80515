/*
 * Wraps one ContainerIOCDelegate so it can be pooled and reused. Reinit captures the binder, the
 * delegate, its method name and the IAppointAttribute custom attributes on the delegate's method,
 * and allocates a one-slot parameter array. A caller stores the argument with SetParam and runs
 * InvokeAppointer, which passes the argument by ref through the delegate and writes the possibly
 * replaced value back. The caller then reads that value with GetParam. Purge, reached from both
 * Dispose and Revert, clears the fields before the instance goes back to a pool.
 */
using System.Reflection;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.AppointerIOC.Interfaces;

namespace Jalnera.AppointerIOC.IOC
{
    public class ContainerAppointer<InterfaceT> : IContainerAppointer, IPoolItem, IDispose, System.IDisposable
    {
        /// <summary>
        /// This field is static per closed generic type and is filled lazily on the first Reinit
        /// for that InterfaceT.
        /// </summary>
        static System.Type appointAttriInterfaceType;
        InterfaceT mParamTarget;
        MethodInfo mMethodInfo;
        object[] mParamValue;
        object[] mAppointAttributes;

        public ContainerAppointer()
        {

        }

        public ContainerAppointer(object binder, ContainerIOCDelegate<InterfaceT> resolvableDelegate)
        {
            Reinit(binder, resolvableDelegate);
        }

        public void Dispose()
        {
            Purge();
        }

        private void Purge()
        {
            mParamTarget = default(InterfaceT);
            DelegateValue = null;
            mMethodInfo = null;
            OnResolveAlias = string.Empty;
            ResolverName = string.Empty;
            Utils.Reclaim<object>(ref mParamValue, true, false);
            Utils.Reclaim<object>(ref mAppointAttributes, true, false);
        }

        public object[] GetAttributes(System.Type attributeType, bool inherit = false)
        {
            return mMethodInfo.GetCustomAttributes(attributeType, inherit);
        }

        public void SetParam(object param)
        {
            mParamValue[0] = param;
        }

        public object GetParam()
        {
            return mParamValue[0];
        }

        public void InvokeAppointer()
        {
            // This is an unboxing cast, so a stored value that is not an InterfaceT throws
            // InvalidCastException here.
            mParamTarget = (InterfaceT)mParamValue[0];
            DelegateValue(ref mParamTarget);
            // Writing the value back means a delegate that reassigns its ref target hands the new
            // value to GetParam.
            mParamValue[0] = mParamTarget;
        }

        public void Reinit(object binder, ContainerIOCDelegate<InterfaceT> resolvableDelegate)
        {
            if (appointAttriInterfaceType == null)
            {
                appointAttriInterfaceType = typeof(IAppointAttribute);
            }

            Binder = binder;
            DelegateValue = resolvableDelegate;
            DelegateName = resolvableDelegate.Method.Name;

            mMethodInfo = resolvableDelegate.Method;

            // A fresh one-slot array is made on each Reinit, because Purge passes the previous
            // array to Utils.Reclaim.
            mParamValue = new object[1];
            mAppointAttributes = GetAttributes(appointAttriInterfaceType);
        }

        public void Revert()
        {
            Purge();
        }

        

        public object[] AppointAttributes
        {
            get
            {
                return mAppointAttributes;
            }
        }

        public object Binder
        {
            get;
            set;
        }

        public bool IsAddOnce
        {
            get;
            set;
        }

        public ContainerIOCDelegate<InterfaceT> DelegateValue
        {
            get;
            set;
        }

        public string DelegateName
        {
            get;
            set;
        }

        public string OnResolveAlias
        {
            get;
            set;
        }

        public string ResolverName
        {
            get;
            set;
        }
    }
}
