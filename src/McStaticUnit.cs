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
		// Money, gems or ammo for a gun, scattered round the place of death.
		Vector3 pos = base.transform.position;
		new DropObjectInfo(Random.Range(0, DropObjectInfo.CountCharacterDropType), 5, 10, Random.Range((int)WeaponsKinds.G_17, (int)WeaponsKinds.M134 + 1)).Set(ref pos);
	}
}
