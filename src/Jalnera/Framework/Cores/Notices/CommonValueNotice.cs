/*
 * Pooled ValueNotice subclasses that carry one typed Value, or a Value and a Result, to notice
 * handlers. Revert resets both, so a reused instance starts empty.
 */
namespace Jalnera.Framework.Cores.Notices
{
    using Interfaces;
    using ObjectPool;
    using Tools;
    
    public class CommonValueNotice<T> : ValueNotice, IValueHolder<T>
    {
        public T Value;

        public void Call(int name, T value)
        {
            Reinit(name);
            Value = value;
            NoticeMgr.SendNotice(this);
        }

        /// <summary>
        /// Value is set before sending so handlers see it. By default the notice returns itself to
        /// the pool, so callers must not use it afterward unless isAutoRelease is false.
        /// </summary>
        public void Call(int controllerName, int commandName, int subCommand, T value, bool isAutoRelease = true)
        {
            Value = value;
            Call(controllerName, commandName, subCommand);
            if (isAutoRelease)
            {
                Pooling<CommonValueNotice<T>>.To(this);
            }
        }

        public T GetValue()
        {
            return Value;
        }

        public override void Revert()
        {
            base.Revert();
            Value = default(T);
        }

        public void SetValue(T value)
        {
            Value = value;
        }

        /// <summary>
        /// isSendToIOC chooses between the Send extension and the one-argument Call; either way the
        /// send happens after Value is set.
        /// </summary>
        public void SetValueAndSend(int noticeName, T value, bool isSendToIOC = true)
        {
            Value = value;
            if (isSendToIOC)
            {
                this.Send(noticeName);
            }
            else
            {
                Call(noticeName);
            }
        }
    }

    public class CommonValueNotice<T, R> : CommonValueNotice<T>, IValueHolder<T, R>
    {
        public R Result { get; set; }

        public override void Revert()
        {
            base.Revert();
            Result = default(R);
        }
    }
}
