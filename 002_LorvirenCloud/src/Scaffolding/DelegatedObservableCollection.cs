/*
 * Raises an ObservableCollection's change notifications through the executor captured at
 * construction, so handlers bound to the UI context run there even when items change on another
 * thread. Both notifications go through RunSync, which blocks the changing thread until the
 * handlers finish.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;

namespace Lorviren.Cloud.Scaffolding
{
    public class DelegatedObservableCollection<T> : ObservableCollection<T>
    {
        private object CollectionLock = new object();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Executor uiExecutor;
        private Executor UiExecutor { get => uiExecutor; set { if (object.Equals(uiExecutor, value)) return ; uiExecutor = value; OnPropertyChanged(new PropertyChangedEventArgs("UiExecutor")); } }

        /// <summary>
        /// Executor.UiExecutor must be initialized before this runs; if it is null, the setter
        /// returns early and the first notification throws.
        /// </summary>
        public DelegatedObservableCollection()
        {
            UiExecutor = Executor.UiExecutor;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            UiExecutor.RunSync(() =>
            {
                base.OnCollectionChanged(e);
            });
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            UiExecutor.RunSync(() =>
                {
                    base.OnPropertyChanged(e);
                });
        }
    }
}
