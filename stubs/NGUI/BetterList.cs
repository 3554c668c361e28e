// Stand-in for NGUI's BetterList<T>: a list with Insert and enumeration.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
    private List<T> _items = new List<T>();

    public void Insert(int index, T item)
    {
        _items.Insert(index, item);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _items.GetEnumerator();
    }
}
