/*
 * Base for vehicles. Awake caches the common components and hands the same ID object to
 * VehicleDetails, so later edits to ID show up there too.
 */
using UnityEngine;

public abstract class VehicleInfo : MonoBehaviour
{
	public CategoryVehicle VehicleType;

	[SerializeField, HideInInspector]
	public readonly IdentifierClass ID = new IdentifierClass();
	[HideInInspector]
	public Transform TF;
	[HideInInspector]
	public Transform Parent;
	[HideInInspector]
	public GameObject GO;
	[HideInInspector]
	public Rigidbody RB;
	[HideInInspector]
	public VehicleDetails DetailsVehicle;
	[HideInInspector]
	public VehicleLifeControl LifeControlVehicle;

	/// <summary>
	/// Subclasses must set VehicleType before calling base.Awake, because Awake copies it into
	/// ID.Type.
	/// </summary>
	protected virtual void Awake()
	{
		ID.Type = (int)VehicleType;
		TF = transform;
		Parent = TF.parent;
		GO = gameObject;
		RB = GetComponent<Rigidbody>();

		DetailsVehicle = GetComponent<VehicleDetails>();
		DetailsVehicle.ID = ID;

		LifeControlVehicle = GetComponent<VehicleLifeControl>();
	}

	public bool CheckID(int category, int kind)
	{
		return ID.Type == category && ID.ID == kind;
	}
}
