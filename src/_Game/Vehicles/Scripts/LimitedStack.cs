using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>A stack that keeps only its newest items: a push past the capacity drops the oldest.</summary>
[Serializable]
public class LimitedStack<T> : IEnumerable<T>
{
    [UnityEngine.SerializeField]
    private int capacity;
    [UnityEngine.SerializeField]
    private List<T> items = new List<T>();

    public LimitedStack(int capacity)
    {
        this.capacity = capacity;
    }

    public int Count
    {
        get { return items.Count; }
    }

    public void Push(T item)
    {
        items.Add(item);
        if (items.Count > capacity)
        {
            items.RemoveAt(0);
        }
    }

    public T Pop()
    {
        T item = items[items.Count - 1];
        items.RemoveAt(items.Count - 1);
        return item;
    }

    public void Clear()
    {
        items.Clear();
    }

    // Newest first, as a stack is read.
    public IEnumerator<T> GetEnumerator()
    {
        for (int i = items.Count - 1; i >= 0; i--)
        {
            yield return items[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
