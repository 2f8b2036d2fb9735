/*
 * Wraps a List<T>, and InternalList hands out the live list itself, not a copy.
 */
using System;
using System.Collections.Generic;

public class ResizableList<T>
{
    List<T> m_list;

    public ResizableList(int? initialCapacity = null)
    {
        m_list = new List<T>(initialCapacity ?? 0);
    }

    public List<T> InternalList => m_list;

    public T this[int key]
    {
        get => m_list[key];
        set => m_list[key] = value;
    }

    public int Count => m_list.Count;

    public int Capacity
    {
        get => m_list.Capacity;
        // Assignments are ignored, so the capacity changes only through Add or InternalList.
        set { }
    }

    public void Add(T element)
    {
        if (m_list.Count == m_list.Capacity)
        {
            // Pre-grows the list by doubling from a minimum of 2, so List.Add never has to resize
            // it.
            m_list.Capacity = Math.Max(2, m_list.Capacity * 2);
        }
        m_list.Add(element);
    }

    public T[] ToArray()
    {
        return m_list.ToArray();
    }
}
