/*
 * Two-level container: the outer family is keyed by subtype and holds inner families of T2 keyed
 * by type. The ByType methods turn a type into its subtype through the switcher and then defer to
 * the (type, subtype) methods. Adding creates the inner family for a subtype on first use. Lookups
 * and removals return false or default(T2) when either level is missing.
 */
using UnityEngine;

public abstract class Families<T1, T2> : ImprovedObjectsFamily<T1> where T1 : ImprovedObjectsFamily <T2>
{
	public Families(int type,
		IPoolByIntIDSimpleReturn<T1> ObjectModule = null,
		ISwitcherIDs Switcher = null,
		int capacity = 5) : base(type, ObjectModule, capacity)
	{
		switcher = Switcher;
	}

	protected ISwitcherIDs switcher;

	protected bool SubtypeByType(int type, out int subtype)
	{
		// Uses the switcher given to the constructor; its bool result decides whether a ByType
		// call goes on or returns false/default.
		return switcher.OneIdToOtherId(type, out subtype);
	}

	#region SUBTYPE

	public bool Check(int type, int subtype)
	{
		T1 v;
		return TryGetObject(subtype, out v) ?
			v.Check(type) :
			false;
	}

	public T2 GetObject(int type, int subtype)
	{
		T1 v;
		return TryGetObject(subtype, out v) ?
			v.GetObject(type) :
			default(T2);
	}

	public bool RemoveObject(int type, int subtype)
	{
		T1 v;
		return TryGetObject(subtype, out v) ?
			v.RemoveObject(type) :
			false;
	}

	/// <summary>
	/// If no inner family exists for the subtype, one is created through AddObjectWithReturn before
	/// the type is added; if creation fails, the add returns false.
	/// </summary>
	public bool AddObject(int type, int subtype)
	{
		T1 v;
		bool b = TryGetObject(subtype, out v);

		if (!b)
		{
			b = AddObjectWithReturn(subtype, out v);
		}

		return b ? v.AddObject(type) : false;
	}

	/// <summary>
	/// Total T2 entries across all inner families, found by summing each inner family's Count.
	/// </summary>
	public int CountObjects {
		get
		{
			int k = 0;

			for (int i = Count - 1; i >= 0; i--)
			{
				k += Objects[i].Count;
			}

			return k;
		}
	}

	#endregion

	#region TYPE

	public bool CheckByType(int type)
	{
		int subtype;
		return (SubtypeByType(type, out subtype)) ?
			Check(type, subtype) :
			false;
	}

	public bool AddObjectByType(int type)
	{
		int subtype;
		return (SubtypeByType(type, out subtype)) ?
			AddObject(type, subtype) :
			false;
	}

	public T2 GetObjectByType(int type)
	{
		int subtype;
		return (SubtypeByType(type, out subtype)) ?
			GetObject(type, subtype) :
			default(T2);
	}

	public bool RemoveObjectByType(int type)
	{
		int subtype;
		return (SubtypeByType(type, out subtype)) ?
			RemoveObject(type, subtype) :
			false;
	}

	public bool RemoveObjectByType(int type, out T2 obj)
	{
		int subtype;

		T1 fo;

		if (SubtypeByType(type, out subtype) && TryGetObject(subtype, out fo))
		{
			// The object is read before removal so the caller still gets it back.
			obj = fo.GetObject(type);
			return fo.RemoveObject(type);
		}
		else
		{
			obj = default(T2);
			return false;
		}
	}

	public bool TryGetObjectByType(int type, out T2 obj)
	{
		int subtype;
		
		T1 fo;

		if (SubtypeByType(type, out subtype) && TryGetObject(subtype, out fo) && fo.TryGetObject(type, out obj))
		{
			return true;
		}
		else
		{
			// Reached when the switcher, the outer lookup or the inner lookup fails; obj is set to
			// default here in every failing case.
			obj = default(T2);
			return false;
		}
	}

	#endregion
}
