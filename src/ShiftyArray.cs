/// <summary>
/// Shift transfer array.
/// </summary>
public class ShiftyArray<T> {
	/* Public */

	public ShiftyArray(T[] array) {
		// Keeps a reference to the caller's array, so writes through either one are seen by both.
		this.array = array;
		front = 0;
	}

	public ShiftyArray(int _size) {
		array = new T[_size];
		front = 0;
	}

	public void ShiftLeft() {
		// Clears the front slot and moves front forward, wrapping to 0 after the last slot; with
		// length 4, front goes 3 then 0.
		array[front++] = default(T);
		if (front > array.Length - 1) {
			front = 0;
		}
	}

	public void ShiftLeft(int count) {
		for (int i = 0; i < count; i++) {
			this.ShiftLeft();
		}
	}

	public void Clear()
	{
		// front is not reset, so the index mapping stays the same.
		for (int i = array.Length - 1; i >= 0; i--) {
			array [i] = default(T);
		}
	}

	public T this[int index] {
		get {
			if (index > array.Length - 1) {
				throw new System.IndexOutOfRangeException();
			}
			// Index 2 with front 3 and length 4 reads slot 1.
			return array[((front + index)) % array.Length];
		}
	}

	/* Private */

	private readonly T[] array;
	private int front;

	#region Initialize

	public int Length {
		get {
			return array.Length;
		}
	}

	#endregion

}
