using System;
using System.IO;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine.Events;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 文件写入时，检测是否完成的逻辑
    /// </summary>
    public class FileWriteFinishChecker
    {
        public String FileDir
        {
            get;
            set;
        }
        public float CheckTime
        {
            get;
            set;
        } = 1.0f;

        /// <summary>
        /// Remaining wait in seconds, reduced by CheckTime on each tick. The defaults give 15
        /// checks one second apart.
        /// </summary>
        private float mTimeTotal = 1.0f;
        public float TotalTime
        {
            get;
            set;
        } = 15.0f;

        public AssetsLoader ResLoader
        {
            get;
            private set;
        }

        public IQueueExecuter Executer
        {
            get;
            private set;
        }

        public Action<AssetsLoader> OnFinish
        {
            get;
            private set;
        }

        public void StartCheck( IQueueExecuter queueExecuter, AssetsLoader loader, Action<AssetsLoader> onFinish )
        {
            Executer = queueExecuter;
            ResLoader = loader;
            OnFinish = onFinish;

            mTimeTotal = TotalTime;
            // Polls until the file exists or the time runs out.
            OnTimer();
        }

        private void OnTimer()
        {
            // Once the file exists, the queue continues immediately.
            if ( File.Exists( FileDir ) )
            {
                CheckFinish();
                return;
            }
            else
            {
                mTimeTotal -= CheckTime;
                if ( mTimeTotal <= 0 )
                {
                    // When the time runs out, the queue continues only after the alert is
                    // dismissed.
                    UIUtils.OpenAlert("提示" , "资源更新失败" , s => CheckFinish());
                    return;
                }
                else
                {
                    UIUtils.TimerCount( CheckTime, OnTimer );
                }
            }
        }

        private void CheckFinish()
        {
            // OnFinish (the loader back to its pool) runs before the queue advances: advancing may
            // end the queue's item, whose purge reclaims this loader, and start loads that take it
            // from the pool again. The references are cleared afterwards, ready for another StartCheck.
            if( OnFinish != null )
            {
                OnFinish( ResLoader );
            }
            Executer.QueueNext();
            OnFinish = null;
            Executer = null;
            ResLoader = null;
        }
    }
}
