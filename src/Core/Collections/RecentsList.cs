namespace RENNOTIA.Core.Collections
{
    /// <summary>
    /// Keeps the last 'capacity' items added, oldest first: once full, each Add drops the oldest.
    /// </summary>
    public class RecentsList<T>
    {
        readonly T[] _items;
        int _start;
        int _count;

        public RecentsList(int capacity)
        {
            _items = new T[capacity];
        }

        /// <summary>
        /// How many items are kept, at most the capacity.
        /// </summary>
        public int Length
        {
            get { return _count; }
        }

        public void Add(T item)
        {
            if (_count < _items.Length)
            {
                _items[(_start + _count++) % _items.Length] = item;
            }
            else
            {
                _items[_start] = item;
                _start = (_start + 1) % _items.Length;
            }
        }

        /// <summary>
        /// Index 0 is the oldest item kept, Length - 1 the newest.
        /// </summary>
        public T Get(int i)
        {
            return _items[(_start + i) % _items.Length];
        }
    }
}
