/*
 * Vehicle logic for ground vehicles with seats and doors. Awake builds passenger lists sized by
 * Seats, measures the vehicle from its colliders and adds an aim point. Start links passenger
 * killing to the empty-death event and picks a fixed or random body colour. GetEntrance chooses
 * the door a character walks to, GetExit and ExitPassenger pick a clear side for leaving, and
 * KickAllPassengers empties the vehicle either back to the pool or as crash victims. NPC entry
 * indexes Doors by seat, so Doors needs at least Seats entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class GroundVehDetails : VehicleDetails
{
    public int Seats = 4;

    /// <summary>
    /// Set once any colour is applied; Start skips the random colour when this is already true.
    /// </summary>
    [SerializeField]
    private bool InitColor = false;
    /// <summary>
    /// Shared by every instance and filled by the first Awake.
    /// </summary>
    private static string[] message;
    [SerializeField]
    private bool m_IsNotRandomColor;
    [SerializeField]
    private Color m_Color;

    public MeshRenderer ModelRenderer;
    public Transform RootDoors;
    public Transform[] Doors;

    public bool Police;
    public Flasher PoliceFlasher;

    public override void SetIgnoreCollider(Collider cld, bool ignore = true)
    {
        if (cld == null)
        {
            return;
        }

        // true includes colliders on inactive children.
        Collider[] c = GetComponentsInChildren<Collider>(true);
        for (int i = 0; i < c.Length; i++)
        {
            Physics.IgnoreCollision(cld, c[i], ignore);
        }
    }
    private Bounds VehicleSize(Transform vehT)
    {
        // The vehicle is moved to the origin with no rotation, so each collider's world AABB
        // matches its local layout, and then its pose is restored. Triggers are left out. Bounds
        // start as a zero box at the origin, so the origin is always inside.
        Quaternion rot = vehT.rotation;
        Vector3 pos = vehT.position;

        vehT.rotation = TransUtil.RotZero;
        vehT.position = TransUtil.V3Zero;
        Bounds bounds = new Bounds(TransUtil.V3Zero, TransUtil.V3Zero);

        Collider[] cs = vehT.GetComponentsInChildren<Collider>();
        for (int i = cs.Length - 1; i >= 0; i--)
        {
            if (cs[i].isTrigger)
            {
                continue;
            }   
            bounds.Encapsulate(cs[i].bounds);
        }

        vehT.rotation = rot;
        vehT.position = pos;

        return bounds;
    }

    public void ChangeRandomColor()
    {
        // The colour changes only when the static data returns one for this vehicle's type and ID.
        if (VehiclesMiscStaticData.GetRandomColorVehicleByID(ID.Type, ID.ID, out Color newColor))
            ModelRenderer.material.color = newColor;
        InitColor = true;
    }

    public override void SetColor(Color color)
    {
        {
            // The colour is applied only if the static data allows colouring this ID, but
            // InitColor is set either way, so Start won't repaint it randomly afterwards.
            if (VehiclesMiscStaticData.IsColorByID(ID.Type, ID.ID))
            {
                ModelRenderer.material.color = color;
            }
            InitColor = true;
        }
    }

    protected virtual void Awake()
    {
        if (message == null || message.Length == 0)
            message = new string[] { 
                StaticData.RUL ? "Дверь заблокирована" : "The door is locked"
            };
        thisVehInfo = GetComponent<GroundVehicle>();
        Passengers = new List<PassInfo>(Seats);
        QueuePassengers = new List<PassInfo>(Seats);
        // Reading .material gives this renderer its own material instance.
        ModelMaterial = ModelRenderer.material;
        SizeVeh = VehicleSize(thisVehInfo.TF).size;
        // The aim point sits half the collider height above the pivot; a vehicle 1.6 units tall
        // gets it 0.8 above its position.
        float halfHeight = SizeVeh.y * 0.5f;

        AddAimPoint(thisVehInfo.TF.position + TransUtil.V3Up * halfHeight);
        if (Police)
        {
            // The audio registration made here is released in OnDestroy, and both happen only for
            // police vehicles.
            PoliceFlasher.InitSource(true);
        }
    }

    void OnDestroy()
    {
        if (Police)
        {
            PoliceFlasher.InitSource(false);
        }
    }

    void AddAimPoint(Vector3 pos)
    {
        // An existing AimPoint child is kept; a new one is created only when none is found.
        Transform tr = TransformExtensions.FindAimTF(transform, "AimPoint");
        if (tr == null)
        {
            GameObject go = new GameObject("AimPoint");
            tr = go.transform;
            tr.SetParent(transform, true);
            tr.position = pos;
        }
    }

    void IfDeath()
    {
        KillAllPassengers();
    }

    protected override void Start()
    {
        base.Start();
        thisVehInfo.LifeControlVehicle.EmptyDeath += IfDeath;

        // A fixed colour takes priority; otherwise a random one is chosen only if nothing has set
        // a colour yet.
        if (m_IsNotRandomColor)
        {
            SetColor(m_Color);
        }
        else
            if (!InitColor)
        {
            ChangeRandomColor();
        }
    }

    public override bool TryGetEntrance(Transform targ, out Transform outEnter)
    {
        outEnter = GetEntrance(targ);
        return outEnter != null;
    }

    public override Transform GetEntrance(Transform targ)
    {
        Vector3 pos = targ.position;
        // The player always gets door 0 or 1, whichever is nearer by squared distance; other
        // characters get the nearest door among those not yet taken by the passenger count.
        bool player = Player.Info.TF == targ;

        if (player)
        {
            float distBeforeBBoX = float.MaxValue;
            float distAfterBBoX = float.MaxValue;

            Vector3 t = Doors[0].position;
            distBeforeBBoX = (pos.x - t.x) * (pos.x - t.x) + (pos.y - t.y) * (pos.y - t.y) + (pos.z - t.z) * (pos.z - t.z);

            t = Doors[1].position;
            distAfterBBoX = (pos.x - t.x) * (pos.x - t.x) + (pos.y - t.y) * (pos.y - t.y) + (pos.z - t.z) * (pos.z - t.z);

            return distBeforeBBoX < distAfterBBoX ? Doors[0] : Doors[1];
        }
        else
        {
            int count = Passengers.Count;

            if (count < Seats)
            {
                float dist = float.MaxValue;
                int id = Seats;

                // Only doors whose index is at least the passenger count are candidates. Example:
                // Seats 4 with one passenger compares doors 1, 2 and 3, and a full vehicle returns
                // null.
                for (int i = count; i < Seats; i++)
                {
                    Vector3 t = Doors[i].position;
                    float d = (pos.x - t.x) * (pos.x - t.x) + (pos.y - t.y) * (pos.y - t.y) + (pos.z - t.z) * (pos.z - t.z);
                    if (dist > d)
                    {
                        dist = d;
                        id = i;
                    }
                }

                return Doors[id];
            }
            return null;
        }
    }

    protected override bool GetExit(ref int door, out Vector3 pos, bool force)
    {
        RaycastHit rHit;
        // r points sideways out of the body, with a length of half the width plus 0.5.
        Vector3 r = thisVehInfo.TF.right * (SizeVeh.x * 0.5f + 0.5f);
        if (door > Doors.Length - 1)
        {
            door = Doors.Length - 1;
        }

        Vector3 vpos = Doors[door].position;
        float h = thisVehInfo.TF.position.x;
        // The door position keeps its y and z but takes the vehicle's x.
        vpos.x = h;

        // (-1)^(door+3) is -1 for even doors and +1 for odd ones, so even doors test the left side
        // and odd doors the right. A 1-unit ray checks whether that side is blocked.
        bool result = !Physics.Raycast(vpos, r * (Mathf.Pow(-1f, door + 3)), out rHit, 1f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);

        // When the chosen side is blocked, the other doors are tried from the last one down, and
        // the first clear one replaces door.
        if (!result)
        {
            for (int i = Doors.Length - 1; i >= 0; i--)
            {
                if (i == door)
                {
                    continue;
                }
                vpos = Doors[i].position;
                vpos.x = h;
                result = !Physics.Raycast(vpos, r * (Mathf.Pow(-1f, i + 3)), out rHit, 1f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
                if (result)
                {
                    door = i;
                    break;
                }
            }
        }

        // The exit point lies one offset r beyond the door on its side, and the method reports
        // success in every case.
        pos = vpos + r * (Mathf.Pow(-1f, door + 3));
        result = true;
        return result;
    }

    public override bool ExitPass(GameObject passenger, MotoVisualRemove mvr = MotoVisualRemove.Force, bool force = false)
    {
        // Random.Range with ints excludes the upper bound, so with four doors the starting door is
        // 0, 1 or 2.
        return ExitPassenger(passenger, mvr, UnityEngine.Random.Range(0, Doors.Length - 1), force);
    }

    protected override bool ExitPassenger(GameObject passenger, MotoVisualRemove mvr, int door = 0, bool force = false)
    {
        // Out-of-range door values are clamped to the last door before GetExit, which may move
        // door to another clear side.
        if (door > Doors.Length - 1)
        {
            door = Doors.Length - 1;
        }

        Vector3 pos; bool result = GetExit(ref door, out pos, force);

        if (result)
        {
            // Only on the non-forced path does the removal result become the return value; a
            // forced exit reports GetExit's result.
            if (!force)
            {
                result = RemovePassenger(passenger, pos, mvr);

                if (result)
                {
                    removePass(passenger);
                }
            }
            else
            {
                if (RemovePassenger(passenger, pos, mvr))
                {
                    removePass(passenger);
                }
            }
        }

        return result;
    }

    public override void KickAllPassengers(bool toPoolPassengers = false, bool crash = false)
    {
        int door = 0;

        CharacterInfo charInfo;
        for (int i = Passengers.Count - 1; i >= 0; i--)
        {
            charInfo = Passengers[i].CharInfo;
            if (charInfo == null)
            {
                continue;
            }
            // Pooled passengers are removed with the Default visual mode, all others with Force.
            var mvr = toPoolPassengers ? MotoVisualRemove.Default : MotoVisualRemove.Force;
            // Characters without a car control leave through ExitPassenger using doors 0, 1, 2 and
            // so on in turn; others leave through their own car control.
            if (charInfo == null || charInfo.GetCarControl == null)
            {
                ExitPassenger(charInfo.GO, mvr, door++);
            }
            else
            {
                charInfo.GetCarControl.GetOutOfVehicle(mvr);
            }

            if (toPoolPassengers)
            {
                PeopleForCarController.Instance.ReturnObject(charInfo.GO);
            }
            else
            {
                // Without crash, an NPC first runs its exit-from-car logic. Both paths then apply
                // BigCrash, and a crash also sets needReturnAI.
                if (!crash)
                {
                    var npcAI = charInfo.GetComponent<NPC_HumanAI_Controller>();
                    if (npcAI != null)
                        npcAI.NPC_ExitFromCar();
                    charInfo.Character.BigCrash(thisVehInfo);
                }
                else
                {
                    charInfo.Character.BigCrash(thisVehInfo);
                    needReturnAI = true;
                }
            }
        }

        // ReplacePassengers runs only when the passengers were not sent back to the pool.
        if (!toPoolPassengers)
        {
            ReplacePassengers();
        }
    }
}
