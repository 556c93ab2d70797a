using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A list kept in the order of its comparer: Add puts each item after every item that does not
/// sort after it, so equal items keep the order they were added in.
/// </summary>
public class SortList<T> : IEnumerable<T>
{
    private readonly List<T> m_list = new List<T>();
    private readonly IComparer<T> m_comparer;

    public SortList(IComparer<T> comparer)
    {
        m_comparer = comparer;
    }

    public T this[int index]
    {
        get { return m_list[index]; }
    }

    public int Count
    {
        get { return m_list.Count; }
    }

    public void Add(T item)
    {
        int lo = 0, hi = m_list.Count;
        while (lo < hi)
        {
            int mid = (lo + hi) / 2;
            if (m_comparer.Compare(m_list[mid], item) <= 0)
                lo = mid + 1;
            else
                hi = mid;
        }
        m_list.Insert(lo, item);
    }

    public void CopyTo(T[] array, int index)
    {
        m_list.CopyTo(array, index);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return m_list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return m_list.GetEnumerator();
    }
}
