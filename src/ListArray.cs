/// <summary>
/// Array when using the done list.
/// </summary>
public abstract class ListArray<T> where T :new() {
	/* Public */

	/// <summary>
	/// Initializes a new instance of the <see cref="T:ListArray`1"/> class.
	/// </summary>
	/// <param name="_size">Size.</param>
	public ListArray(int _size)
	{
		size = _size;
		currentBegin = 0;
		currentSize = 0;
		elements = new T[size];
		for (int i = 0; i < size; i++) {
			elements[i] = new T();
		}
	}

	/// <summary>
	/// Returns the slot after the newest. When full, it reuses the oldest slot and moves the start
	/// forward. Elements are pre-made and reused, never recreated.
	/// </summary>
	public T GetNext()
	{
		int cursor = (currentBegin + currentSize) % size;
		if (currentSize == size) {
			currentBegin = (currentBegin + 1) % size;
		} else {
			currentSize++;
		}
		return elements[cursor];
	}

	public int Count()
	{
		return currentSize;
	}

	/// <summary>
	/// counter 0 is the oldest entry. No range check: counters at or past Count wrap into slots
	/// that are stale or unused.
	/// </summary>
	public T Get(int counter)
	{
		return elements[(currentBegin + counter) % size];
	}

	/// <summary>
	/// Despite the name, it drops the oldest entry, the one at currentBegin.
	/// </summary>
	public void RemoveLast()
	{
		if (currentSize > 0) {
			currentBegin = (currentBegin + 1) % size;
			currentSize--;
		}
	}

	/// <summary>
	/// Only resets counters; the element objects stay and are handed out again by GetNext.
	/// </summary>
	public void Clear()
	{
		currentBegin = 0;
		currentSize = 0;
	}

	/* Protected */

	protected int size;
	protected int currentBegin;
	protected int currentSize;

	/* Private */

	private readonly T[] elements;
}
