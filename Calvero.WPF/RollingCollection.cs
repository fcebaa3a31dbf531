using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace Calvero.WPF.Misc
{
    /// <summary>
    /// An observable list that keeps at most capacity items, dropping the oldest. Adds and clears
    /// from other threads are handed to the dispatcher the list belongs to.
    /// </summary>
    public class RollingCollection<T> : ObservableCollection<T>
    {
        private readonly Dispatcher _dispatcher;
        private readonly int _capacity;

        public RollingCollection(Dispatcher dispatcher, int capacity)
        {
            _dispatcher = dispatcher;
            _capacity = capacity;
        }

        protected override void InsertItem(int index, T item)
        {
            if (!_dispatcher.CheckAccess())
            {
                _dispatcher.BeginInvoke(new Action(() => Add(item)));
                return;
            }

            base.InsertItem(index, item);
            while (Count > _capacity)
            {
                RemoveAt(0);
            }
        }

        protected override void ClearItems()
        {
            if (!_dispatcher.CheckAccess())
            {
                _dispatcher.BeginInvoke(new Action(Clear));
                return;
            }

            base.ClearItems();
        }
    }
}
