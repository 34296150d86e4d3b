/*
 * Adds an integer ID, fixed at construction, to an ObjectsFamily and exposes it as IType's TYPE.
 */
using UnityEngine;

public abstract class ImprovedObjectsFamily<T> : ObjectsFamily<T>, IType
{
	public readonly int ID;

	public ImprovedObjectsFamily(int type, IPoolByIntIDSimpleReturn<T> ObjectModule = null, int capacity = 5) :
		base(ObjectModule, capacity)
	{
		ID = type;
	}

	public int TYPE
	{
		get
		{
			return ID;
		}
	}
}
