/*
 * Decides, for the spawn controller's overlap check, whether an object may be cleared from a spawn
 * spot. With an instance present, layer 12 objects refuse, layer 27 objects are accepted
 * untouched, and any other object is deactivated and accepted. Without an instance, every object
 * refuses.
 */
using UnityEngine;

public class ProcessingObjectsOnMission : MonoBehaviour
{
	static ProcessingObjectsOnMission I;
	
	void Awake()
	{
		I = this;
		DefferedDO();
	}

	void DefferedDO()
	{
		
	}

	public static bool Can { get { return I != null && I.gameObject != null; } }

	public static bool TryProcessedObject(GameObject go)
	{
		if (Can)
			return I.DO(go);
		RegisterDefferedDO(go);
		return false;
	}

	static void RegisterDefferedDO(GameObject go)
	{

	}

	bool DO(GameObject go)
	{
		if (go.layer == 12)
		{
			return false;
		}
		else if (go.layer == 27)
		{
			return true;
		}


		go.SetActive(false);
		return true;
	}
}
