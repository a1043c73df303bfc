// Stand-in for NGUI's BetterList<T>: a growable array with a public size, indexer and foreach.
using System.Collections.Generic;

public class BetterList<T>
{
	T[] buffer = new T[8];
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } }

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
}
