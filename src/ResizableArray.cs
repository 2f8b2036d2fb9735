/*
 * A growable array that exposes its backing store. Count tracks how many slots Add has filled, and
 * Capacity is the store's length.
 */
using System;

public class ResizableArray<T>
{
    public T[] m_array;
    int m_count;

    public ResizableArray(int? initialCapacity = null)
    {
        m_array = new T[initialCapacity ?? 0];
    }

    public T this[int key]
    {
        // Indexing checks only against the array's length, so slots between Count and Capacity can
        // be read or written.
        get => m_array[key];
        set => m_array[key] = value;
    }

    public int Count => m_count;

    public int Capacity
    {
        get => m_array.Length;
        set
        {
            if (m_array.Length != value)
            {
                Array.Resize(ref m_array, value);
            }
            // Shrinking Capacity below Count drops the tail and clamps Count to the new length.
            if (m_count > m_array.Length)
            {
                m_count = m_array.Length;
            }
        }
    }

    public void Add(T element)
    {
        if (m_count == m_array.Length)
        {
            // Growth from empty goes 0, 2, 4, 8, and so on.
            Array.Resize(ref m_array, Math.Max(2, m_array.Length * 2));
        }
        m_array[m_count++] = element;
    }

    public T[] ToArray()
    {
        if (m_count != m_array.Length)
        {
            // ToArray trims the store to Count and returns that same array, not a copy, so a later
            // Add or index write also changes the returned array.
            Array.Resize(ref m_array, m_count);
        }
        return m_array;
    }
}
