/*
 * Gives an awaitable manual-reset event: WaitAsync hands out the current source's task, Set
 * completes it to release every awaiter, and Reset swaps in a fresh source only after the current
 * one has completed.
 */
using System.Threading;
using System.Threading.Tasks;
//
// C# async-friendly implementation of ManualResetEvent

namespace Lorviren.Cloud.Scaffolding
{
    public class AsyncManualResetEvent
    {
        private volatile TaskCompletionSource<bool> m_tcs = new TaskCompletionSource<bool>();

        public bool IsWaiting
        {
            get { return !m_tcs.Task.IsCompleted; }
        }

        public Task WaitAsync() { return m_tcs.Task; }

        public void Set()
        {
            m_tcs.TrySetResult(true);
        }

        public void Reset()
        {
            while (true)
            {
                var tcs = m_tcs;
                // The compare-exchange installs the new source only if no other thread replaced it
                // meanwhile; otherwise the loop re-reads and tries again.
                if (!tcs.Task.IsCompleted ||
                    Interlocked.CompareExchange(ref m_tcs, new TaskCompletionSource<bool>(), tcs) == tcs)
                    return;
            }
        }
    }
}
