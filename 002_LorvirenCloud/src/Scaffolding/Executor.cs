/*
 * Wraps a SynchronizationContext so actions can be run on its thread.
 * InitializeUiExecutorFromMainThread must be called on the UI thread, because the parameterless
 * constructor captures whatever context is current. RunSync and RunAsync run the action inline
 * when the caller is already on that context. Otherwise RunSync sends it and blocks, and RunAsync
 * posts it and returns a task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lorviren.Cloud.Scaffolding
{
    public class Executor
    {
        public static Executor UiExecutor;

        private SynchronizationContext syncContext;

        public static void InitializeUiExecutorFromMainThread()
        {
            UiExecutor = new Executor();
        }

        public Executor() {
            syncContext = SynchronizationContext.Current;
        }

        public Executor(SynchronizationContext ctx)
        {
            syncContext = ctx;
        }

        public void RunSync(Action action)
        {
            // The comparison is by reference, so when no context was captured and none is current,
            // both are null and the action runs inline.
            if (syncContext == SynchronizationContext.Current)
            {
                action();
            } 
            else
            {
                // The exception is captured inside the delegate and rethrown here as a new
                // Exception whose InnerException is the original.
                Exception uiThreadException = null;
                syncContext.Send(obj =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e) {
                        uiThreadException = e;
                    }
                }, null);
                if (uiThreadException != null) {
                    throw new Exception(uiThreadException.Message, uiThreadException);
                }
            }
        }

        public Task RunAsync(Action action)
        {
            var tcs = new TaskCompletionSource<object>();

            // On this path the returned task is already complete or faulted.
            if (syncContext == SynchronizationContext.Current)
            {
                try
                {
                    action();
                    tcs.SetResult(null);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            }
            else
            {
                syncContext.Post(obj =>
                {
                    try
                    {
                        action();
                        tcs.SetResult(null);
                    }
                    catch (Exception ex)
                    {
                        tcs.SetException(ex);
                    }
                }, null);
            }

            return tcs.Task;
        }
    }
}
