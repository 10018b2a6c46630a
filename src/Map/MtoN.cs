namespace Map
{
    /// <summary>
    /// A many-to-many map, read from its Forward side: each key to its values.
    /// </summary>
    public class MtoN<TFrom, TTo>
    {
        public KeyedList<TFrom, TTo> Forward { get; } = new KeyedList<TFrom, TTo>();
    }
}
