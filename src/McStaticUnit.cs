using UnityEngine;

public class McStaticUnit : MonoBehaviour
{
	public McLife lifeform;

	[HideInInspector]
	public CharacterInfo charInf;

	private void Awake()
	{
		charInf = GetComponent<CharacterInfo>();
		charInf.LifeControl.EmptyDeath += Death;
	}

	private void OnEnable()
	{
		// Full health on every enable, so a reactivated unit comes back healed.
		charInf.LifeControl.SetMaxHealth();
	}

	private void Death()
	{
		DropIt();
	}

	private void DropIt()
	{
	}
}
