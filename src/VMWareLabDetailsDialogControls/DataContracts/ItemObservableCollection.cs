namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.DataContracts
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// An observable collection that also raises <see cref="ItemPropertyChanged"/> when an item it
    /// holds changes. It stops listening to items that are removed, replaced or cleared.
    /// </summary>
    public class ItemObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public event EventHandler<ItemPropertyChangedEventArgs<T>> ItemPropertyChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += OnItemPropertyChanged;
        }

        protected override void SetItem(int index, T item)
        {
            this[index].PropertyChanged -= OnItemPropertyChanged;
            base.SetItem(index, item);
            item.PropertyChanged += OnItemPropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= OnItemPropertyChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
            }
            base.ClearItems();
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EventHandler<ItemPropertyChangedEventArgs<T>> handler = ItemPropertyChanged;
            if (handler != null)
            {
                handler(this, new ItemPropertyChangedEventArgs<T>(e.PropertyName));
            }
        }
    }

    /// <summary>
    /// Tells which property of an item of the collection changed; the sender is the collection.
    /// </summary>
    public class ItemPropertyChangedEventArgs<T> : PropertyChangedEventArgs
    {
        public ItemPropertyChangedEventArgs(string propertyName)
            : base(propertyName)
        {
        }
    }
}
