/*
 * Queues SimpleLoader jobs so they start one after another: a SimpleLoaderTaskNotice appointment
 * enqueues the loader with its asset count and title, and an INotice appointment dequeues the
 * oldest task and starts its loader. Start registers the notice type with its pool and Finish
 * binds both appointment handlers, so notices are served only after Finish has run. The queue is
 * first in, first out, and the container keeps the load count of the task most recently started.
 */
using Jalnera.Framework.Loaders;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Collections.Generic;

namespace Jalnera.Framework.Cores.Commands
{
    using AppointerIOC.IOC;
    using Jalnera.Framework.Interfaces;

    public class SimpleLoaderTaskContainer : ContainerIOC
    {
        private Queue<SimpleLoaderTask>                     mTaskQueue = new Queue<SimpleLoaderTask>();
        private int                                         mLoadCount;
        private string                                      mLoadTitle;

        public override void Start()
        {
            base.Start();

            this.Register<SimpleLoaderTaskNotice, ISimpleLoaderTaskNotice>("SimpleLoaderTaskNotice", Pooling<SimpleLoaderTaskNotice>.Instance);
        }

        public override void Finish()
        {
            base.Finish();

            SetAppoint<ISimpleLoaderTaskNotice>(this, AddSimpleLoadTask);
            SetAppoint<INotice>(this, NextSimpleLoadTask);
        }

        private void AddSimpleLoadTask<I>(ref I target)
        {
            SimpleLoaderTaskNotice notice                   = target as SimpleLoaderTaskNotice;

            SimpleLoader loader                             = notice.Loader;
            SimpleLoaderTask task                           = new SimpleLoaderTask();
            task.loader                                     = loader;
            // The asset count is captured when the task is enqueued, not when its loader starts.
            task.loadCount                                  = loader.Assets.QueueSize;
            task.loadTitle                                  = loader.LoadingTitle;

            mTaskQueue.Enqueue(task);
        }

        private void NextTask()
        {
            if (mTaskQueue.Count > 0)
            {
                SimpleLoaderTask task                       = mTaskQueue.Dequeue();

                SimpleLoader loader                         = task.loader;
                task.loader                                 = null;
                task.loadTitle                              = string.Empty;

                mLoadCount                                  = task.loadCount;
                mLoadTitle                                  = task.loadTitle;
                // The waiting flag is cleared before StartLoad is called.
                loader.IsWaitingQueue                       = false;
                loader.StartLoad();
            }
            else
            {
                // With an empty queue the count resets to zero and nothing starts.
                mLoadCount                                  = 0;
            }
        }

        private void NextSimpleLoadTask<I>(ref I target)
        {
            NextTask();
        }

        /// <summary>
        /// Queue entry holding a loader together with the count and title captured at enqueue time.
        /// </summary>
        private class SimpleLoaderTask
        {
            public SimpleLoader                             loader;
            public int                                      loadCount;
            public string                                   loadTitle;
        }
    }
}
