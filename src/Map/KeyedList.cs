using System.Collections.Generic;

namespace Map
{
    /// <summary>
    /// A list of values under each key.
    /// </summary>
    public class KeyedList<TKey, TValue> : Dictionary<TKey, List<TValue>>
    {
        public KeyedList()
        {
        }

        public KeyedList(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// Append value to key's list, making that list on the key's first use.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            if (!TryGetValue(key, out var values))
            {
                this[key] = values = new List<TValue>();
            }

            values.Add(value);
        }
    }
}
