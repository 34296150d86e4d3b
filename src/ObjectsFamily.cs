/// <summary>
/// A list of objects kept by int id, in the order they were added. Objects come from ObjectModule
/// (a pool or factory by id) and go back to it when removed; an id is held at most once. Subclasses
/// tell with CheckID which object has which id.
/// </summary>
public abstract class ObjectsFamily<T>
{
	protected IPoolByIntIDSimpleReturn<T> ObjectModule;

	protected T[] Objects;

	/// <summary>
	/// Number of slots of Objects in use; the objects are at 0 .. lastIndex - 1.
	/// </summary>
	protected int lastIndex;

	public ObjectsFamily(IPoolByIntIDSimpleReturn<T> objectModule, int capacity = 5)
	{
		ObjectModule = objectModule;
		Objects = new T[capacity < 1 ? 1 : capacity];
	}

	protected abstract bool CheckID(int id, T obj);

	public virtual int Count
	{
		get { return lastIndex; }
	}

	protected bool GetIndexByID(int id, out int index)
	{
		for (index = 0; index < lastIndex; index++)
		{
			if (CheckID(id, Objects[index]))
				return true;
		}
		index = -1;
		return false;
	}

	public bool Check(int id)
	{
		int index;
		return GetIndexByID(id, out index);
	}

	/// <summary>
	/// The default value when no object has this id.
	/// </summary>
	public T GetObject(int id)
	{
		T obj;
		TryGetObject(id, out obj);
		return obj;
	}

	public bool TryGetObject(int id, out T obj)
	{
		int index;
		if (GetIndexByID(id, out index))
		{
			obj = Objects[index];
			return true;
		}
		obj = default(T);
		return false;
	}

	/// <summary>
	/// False when the id is already held or ObjectModule gives no object for it.
	/// </summary>
	public virtual bool AddObject(int id)
	{
		T obj;
		return AddObjectWithReturn(id, out obj);
	}

	/// <summary>
	/// Like AddObject, and hands out the object added (or the one already held under the id).
	/// </summary>
	public bool AddObjectWithReturn(int id, out T obj)
	{
		if (TryGetObject(id, out obj))
			return false;

		if (ObjectModule == null || !ObjectModule.TryGet(id, out obj))
		{
			obj = default(T);
			return false;
		}

		if (lastIndex == Objects.Length)
		{
			System.Array.Resize(ref Objects, Objects.Length * 2);
		}
		Objects[lastIndex++] = obj;
		return true;
	}

	/// <summary>
	/// The objects after the removed one move down a place, so the order of addition is kept.
	/// </summary>
	public virtual bool RemoveObject(int id)
	{
		int index;
		if (!GetIndexByID(id, out index))
			return false;

		T obj = Objects[index];
		for (int i = index + 1; i < lastIndex; i++)
		{
			Objects[i - 1] = Objects[i];
		}
		lastIndex--;
		Objects[lastIndex] = default(T);

		if (ObjectModule != null)
			ObjectModule.Return(obj);
		return true;
	}
}
