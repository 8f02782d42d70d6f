// Stand-in for Microsoft.Practices.CompositeUI.Utility (Composite UI Application Block): event args carrying a value, and a read-only dictionary view.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.CompositeUI.Utility
{
    [Serializable]
    public class DataEventArgs<TData> : EventArgs
    {
        public DataEventArgs(TData data)
        {
            Data = data;
        }

        public TData Data { get; private set; }
    }

    public class ReadOnlyDictionary<TKey, TValue> : System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>
    {
        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
        {
        }
    }
}
