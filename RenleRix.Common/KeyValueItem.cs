/*
 * Mutable key/value pair, plus a string/object form whose ToString returns the key so list
 * controls display the key text.
 */
namespace RenleRix.Common
{
    /// <summary>
    /// 键值对，键和值都可修改
    /// </summary>
    public class KeyValueItem<TKey, TValue>
    {
        public KeyValueItem(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }

    /// <summary>
    /// 显示文本与值，列表中显示其文本
    /// </summary>
    public class KeyValueItem : KeyValueItem<string, object>
    {
        public KeyValueItem(string key, object value)
            : base(key, value)
        {
        }

        public override string ToString()
        {
            // A null key makes ToString return null.
            return Key;
        }
    }
}
