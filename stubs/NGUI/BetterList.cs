// Stand-in for NGUI's BetterList<T>: a growable array with a public size, indexer and foreach.
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, buffer.Length * 2);
		buffer[size++] = item;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size) return;
		--size;
		System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public bool Remove(T item)
	{
		int i = System.Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return false;
		RemoveAt(i);
		return true;
	}

	public bool Contains(T item) { return System.Array.IndexOf(buffer, item, 0, size) >= 0; }

	public void Clear()
	{
		System.Array.Clear(buffer, 0, size);
		size = 0;
	}
}
