/*
 * Keeps a serialized table that maps each TypePlace to a RectTransform, and instantiates prefabs
 * under the matching one through the singleton instance.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class ImageViewer : MonoSingleton<ImageViewer>
{
	public enum TypePlace
	{
		BeforeGamePanel,
		EndGamePanel,
		AfterGamePanel,
		AfterPausePanel
	}

	[Serializable]
	private class Node
	{
		public TypePlace Type;
		public RectTransform Place;
	}

	[SerializeField]
	private Node[] m_Places;

	public RectTransform GetPlace(TypePlace place)
	{
		// Linear search: the first matching node wins, and null is returned if none matches.
		for (int i = 0; i < m_Places.Length; i++)
		{
			if (m_Places[i].Type == place)
			{
				return m_Places[i].Place;
			}
		}
		return null;
	}

	public static GameObject SetOnPlace(Object prefab, TypePlace place, bool worldSpace = true)
	{
		// Returns null when Can is false or when the created object is not a GameObject.
		return MonoSingleton<ImageViewer>.Can ? (Object.Instantiate(prefab, MonoSingleton<ImageViewer>.m_I.GetPlace(place), worldSpace) as GameObject) : null;
	}
}
