/*
 * Lets code switch a scene object on and off by a kind string through a static registry, with
 * optional key locking. Each controller registers its GameObject under its kind in Awake, and only
 * the first one per kind is kept. Calls naming an unregistered kind do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectSetActiveController : MonoBehaviour
{
	class ObjectLock
	{
		GameObject m_Obj;
		string m_Key;

		public ObjectLock(GameObject obj)
		{
			m_Obj = obj;
		}

		/// <summary>
		/// Hiding with a key records it as the lock. Showing with a key works only when it matches,
		/// while showing with no key overrides any lock. For example, hide with A and then show
		/// with B does nothing, but show with A shows the object and unlocks it.
		/// </summary>
		public void SetActive(bool state, string key)
		{
			if (!state)
			{
				m_Obj.SetActive(false);
				if (string.IsNullOrEmpty(key))
					return;
				m_Key = key;
			}
			else
			{
				if (!string.IsNullOrEmpty(key) && key != m_Key)
					return;
				m_Obj.SetActive(true);
				m_Key = null;
			}
		}

		public string GetKey(bool RosComNadzor = false)
		{
			if (!RosComNadzor)
				return null;
			return m_Key;
		}

		public bool IsLocked { get { return !string.IsNullOrEmpty(m_Key); } }
	}


	static Dictionary<string, ObjectLock> m_Ojects = new Dictionary<string, ObjectLock>();

	[SerializeField] string m_Kind;
	bool m_Registered;

	public static void SetActiveObject(bool state, string key, string kind)
	{
		if (m_Ojects.ContainsKey(kind))
			m_Ojects[kind].SetActive(state, key);
	}

	public static string GetLockKey(string kind)
	{
		if (m_Ojects.ContainsKey(kind))
			return m_Ojects[kind].GetKey(true);
		return null;
	}

	public static bool IsLocked(string kind)
	{
		if (m_Ojects.ContainsKey(kind))
			return m_Ojects[kind].IsLocked;
		return false;
	}

	void Awake()
	{
		if (string.IsNullOrEmpty(m_Kind))
			return;
		if (!m_Ojects.ContainsKey(m_Kind))
		{
			m_Ojects.Add(m_Kind, new ObjectLock(gameObject));
			m_Registered = true;
		}
	}

	void OnDestroy()
	{
		// Removes the entry only when this object was the one registered.
		if (m_Registered)
			m_Ojects.Remove(m_Kind);
	}
}
