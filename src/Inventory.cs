/*
 * Holds a character's equipment state. CharacterInventory is set up through CharacterInfo's
 * container pass and creates the slot table, the anchor map of hand, head and neck transforms, the
 * weapon inventory and the clothing inventory. ClothInventory tracks which clothing kind occupies
 * each slot, including extra slots a garment claims. For body costumes it swaps the character's
 * skinned mesh and material; other items are instantiated at a slot anchor. CharacterLimb stores
 * per-limb damage multipliers and forwards receiver lookups to its owner, and TimerActionModule is
 * a countdown advanced by Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItem {
    public int Available = 1;
}
public class Anchors {
    /// <summary>
    /// Maps slot numbers to attachment transforms; the parameterless constructor leaves this null,
    /// so a subclass must create it, as CharacterAnchors does.
    /// </summary>
    protected Dictionary<int, Transform> anchors;

    public Anchors() { }
    public Anchors(int capacity) {
        anchors = new Dictionary<int, Transform>(capacity);
    }

    public bool TryGetAnchor(int slot, out Transform tf) {
        return anchors.TryGetValue(slot, out tf);
    }

    /// <summary>
    /// A missing slot logs an error and returns the transform of a newly created empty GameObject,
    /// so callers always get a transform; each miss creates another object.
    /// </summary>
    public Transform GetAnchor(int slot) {
        Transform tr;
        if (anchors.TryGetValue(slot, out tr))
            return tr;
        Debug.LogError(GetType() + "error: No Anchor(Set Empty GameObject)");
        return new GameObject(GetType() + " ERROR ANCHOR EMPTY").transform;
    }

    /// <summary>
    /// Null anchors are ignored and an existing slot is overwritten, so each slot holds one
    /// transform.
    /// </summary>
    public void SetAnchor(int type, Transform anchor) {
        if (anchor == null)
            return;
        if (anchors.ContainsKey(type))
            anchors[type] = anchor;
        else
            anchors.Add(type, anchor);
    }
}

public sealed class CharacterAnchors : Anchors {
    /// <summary>
    /// For each of the four slots a non-null override wins. A null override on a humanoid rig falls
    /// back to the matching bone, and on a non-humanoid rig it stays null.
    /// </summary>
    public CharacterAnchors(Animator anim, DefCharAnchors OverrideAnchors) {
        bool IsHuman = anim.isHuman;
        anchors = new Dictionary<int, Transform>(ClothStaticData.CountSlotType) {
            { (int)ClothesSlotType.LEFT_HAND,
                OverrideAnchors.LeftHand == null && IsHuman ? anim.GetBoneTransform(HumanBodyBones.LeftHand) : OverrideAnchors.LeftHand },
            { (int)ClothesSlotType.RIGHT_HAND,
                OverrideAnchors.RightHand == null && IsHuman ? anim.GetBoneTransform(HumanBodyBones.RightHand) : OverrideAnchors.RightHand },
            { (int)ClothesSlotType.HEAD,
                OverrideAnchors.Head == null && IsHuman ? anim.GetBoneTransform(HumanBodyBones.Head) : OverrideAnchors.Head },
            { (int)ClothesSlotType.NECK,
                OverrideAnchors.Neck == null && IsHuman ? anim.GetBoneTransform(HumanBodyBones.Neck) : OverrideAnchors.Neck }
        };
        OverrideAnchors = null;
    }
}

/// <summary>
/// Inspector transforms that replace the humanoid bones as anchors; an empty field means the bone
/// is used.
/// </summary>
[System.Serializable]
public class DefCharAnchors {

    public Transform LeftHand;
    public Transform RightHand;
    public Transform Head;
    public Transform Neck;
}

public class CharacterInventory : MonoBehaviour, IAnchor, IContainerInit<CharacterInfo> {
    CharacterAnchors anchors;
    public WeaponInventory Weapons;
    public ClothInventory Clothes;
    public CharacterSlots Slots;

    [SerializeField]
    DefCharAnchors OverrideAnchors;

    // КОСТЫЛЬ
    [ContextMenu("AutoAnchors(Work in v. MineCraft)")]
    void AutoAnchors() {
        // NOT USE
        // MINECRAFT
        OverrideAnchors.LeftHand = transform.FindTF("HL", true);
        OverrideAnchors.RightHand = transform.FindTF("HR", true);
        OverrideAnchors.Head = transform.FindTF("head", true);
        OverrideAnchors.Neck = transform.FindTF("Neck", true);
        // When no neck transform was found but a head was, a new Neck object is made under the
        // head's parent at the head's pose, so the NECK anchor used for costume caps exists.
        if (OverrideAnchors.Neck == null && OverrideAnchors.Head != null) {
            GameObject go = new GameObject("Neck");
            OverrideAnchors.Neck = go.transform;
            OverrideAnchors.Neck.SetParent(OverrideAnchors.Head.parent, true);
            OverrideAnchors.Neck.position = OverrideAnchors.Head.position;
            OverrideAnchors.Neck.rotation = OverrideAnchors.Head.rotation;
        }

    }

    /// <summary>
    /// Called from CharacterInfo's container pass; stores the built inventory back on the
    /// character.
    /// </summary>
    public void InitContainer(CharacterInfo character) {
        character.Inventory = Init(character);
    }

    /// <summary>
    /// Slots must exist before both inventories, and anchors before ClothInventory, whose Init
    /// throws on null; character.Anim must already be set.
    /// </summary>
    CharacterInventory Init(CharacterInfo character) {
        Slots = new CharacterSlots();
        anchors = new CharacterAnchors(character.Anim, OverrideAnchors);
        Weapons = new WeaponInventory(Slots);
        Clothes = new ClothInventory(Slots, anchors);
        // Records the character's current mesh and material, which ClothCostumeOFF restores.
        Clothes.InitForKostils(character);

        return this;
    }

    public Transform GetAnchor(int slot) {
        return anchors.GetAnchor(slot);
    }
}

/// <summary>
/// Хранит переключение частей тела, для рассчета причиненного урона
/// влияет модификатор на наносимый урон
/// </summary>
public class CharacterLimb : MonoBehaviour {
    /// <summary>
    /// Number of TypeCharacterLimb values and the size of the default multiplier table.
    /// </summary>
    public static readonly int CountCharacterLimb;

    float percentDamage;
    public TypeCharacterLimb Limb;
    static readonly float[] defPercentsDmg;

    /// <summary>
    /// Default damage multipliers by limb type: Head and Hand 3, Arm 1, Lap and Leg 0.7, Chest and
    /// Foot 0.5.
    /// </summary>
    static CharacterLimb() {
        CountCharacterLimb = System.Enum.GetValues(typeof(TypeCharacterLimb)).Length;
        defPercentsDmg = new float[CountCharacterLimb];
        defPercentsDmg[(int)TypeCharacterLimb.Head] = 3; // headshot
        defPercentsDmg[(int)TypeCharacterLimb.Chest] = 0.5f;
        defPercentsDmg[(int)TypeCharacterLimb.Lap] = 0.7f;
        defPercentsDmg[(int)TypeCharacterLimb.Leg] = 0.7f;
        defPercentsDmg[(int)TypeCharacterLimb.Foot] = 0.5f;
        defPercentsDmg[(int)TypeCharacterLimb.Arm] = 1;
        defPercentsDmg[(int)TypeCharacterLimb.Hand] = 3;
    }

    /// <summary>
    /// Negative values are clamped to 0, so a limb never heals on a hit.
    /// </summary>
    public float PercentDamage {
        get {
            return percentDamage;
        }
        set {
            percentDamage = value < 0 ? 0 : value;
        }
    }

    /// <summary>
    /// Each limb starts from its type's default, and later PercentDamage writes replace it; GO is
    /// cached for CharacterInfo's collider comparisons.
    /// </summary>
    void Awake() {
        percentDamage = defPercentsDmg[(int)Limb];
        GO = gameObject;
    }

    IReceiver mainReceiver;
    [System.NonSerialized, HideInInspector]
    public GameObject GO;
    /// <summary>
    /// Stores the owner; the receiver properties below read from it, so Init must come first.
    /// </summary>
    public void Init(IReceiver _mainReceiver) {
        mainReceiver = _mainReceiver;
    }

    public ICollisionReceiver CollisionReceiver {
        get {
            return mainReceiver.CollisionReceiver;
        }
    }

    public IEffectReceiver EffectReceiver {
        get {
            return mainReceiver.EffectReceiver;
        }
    }

    public IMeleeHitReceiver MeleeHitReceiver {
        get {
            return mainReceiver.MeleeHitReceiver;
        }
    }

    public IRangeHitReceiver RangeHitReceiver {
        get {
            return mainReceiver.RangeHitReceiver;
        }
    }

    public System.Action<Vector3> OnHit;
}
public class ClothInventory {
 
    ClothFamilies Clothes;

    CharacterInfo character;
    /// <summary>
    /// Slot number to the kind occupying it; a garment is entered under its main slot and under
    /// each of its additional slots.
    /// </summary>
    Dictionary<int, ClothKinds> ClothesOnChar = new Dictionary<int, ClothKinds>();
    CharacterSlots slots;

    SkinnedMeshRenderer Renderer;
    Mesh charMesh;
    Material charMaterial;
    //    Костюм
    Transform capAnchor;

    CharacterAnchors anchors;

    public ClothInventory(CharacterSlots curSlots, CharacterAnchors _anchors) {
        Clothes = new ClothFamilies(5);
        Init(curSlots, _anchors);
    }

    public void InitForKostils(CharacterInfo character) {
        Renderer = character.GO.GetComponentInChildren<SkinnedMeshRenderer>();
        charMesh = Renderer.sharedMesh;
        charMaterial = Renderer.material;
    }

    /// <summary>
    /// Both arguments are required; a null throws NullReferenceException.
    /// </summary>
    public void Init(CharacterSlots curSlots, CharacterAnchors _anchors) {
        if (curSlots == null)
            throw new System.NullReferenceException();
        if (_anchors == null)
            throw new System.NullReferenceException();
        anchors = _anchors;
        slots = curSlots;
    }

    public event System.Action<ClothInfo, bool> Change;
    public event System.Action<ClothKinds, bool> AddCloth;

    /// <summary>
    /// True only when the slot this kind belongs to currently holds exactly this kind.
    /// </summary>
    public bool GetClothDressStatus(ClothKinds kind) {
        ClothKinds c;
        return ClothesOnChar.TryGetValue((int)GetSlotType(kind), out c) && c == kind;
    }

    public GameObject GetPrefab(ClothKinds kind) {
        return StaticDataObjects.Clothes.GetPrefab((int)kind);
    }

    public void Dress(ClothKinds kind, bool state) {
        if (state)
            ClothON(kind);
        else
            ClothOFF(kind);
    }


    /// <summary>
    /// Works only for owned kinds and when CheckSlot allows the garment's slot. It first clears
    /// whatever occupies its slots, then dresses: body costumes swap mesh and material, other kinds
    /// get a prefab at their anchor. Change then fires with true.
    /// </summary>
    public void ClothON(ClothKinds kind) {
        ClothInfo cinfo;
        if (Clothes.TryGetObjectByType((int)kind, out cinfo)) {
            if (CheckSlot(cinfo.SlotType)) {
                // Off
                if (cinfo.SlotType == ClothesSlotType.BODY)
                    ClothCostumeOFF(kind);
                else
                    ClothOtherOFF(kind, cinfo.SlotType);
                // Must precede TakeUpSlots, whose Dictionary.Add throws if a slot key is still
                // present.
                TakeDownSlots(cinfo);
                // On
                if (cinfo.SlotType == ClothesSlotType.BODY)
                    ClothCostumeON(kind, cinfo.SlotType);
                else
                    ClothOtherON(kind, cinfo.SlotType);
                TakeUpSlots(cinfo);
                if (Change != null)
                    Change(cinfo, true);
            }
        }
    }

    /// <summary>
    /// Requires kind to be owned; it removes the visual for the garment's slot, clears slot entries
    /// through TakeDownSlots and fires Change with false.
    /// </summary>
    public void ClothOFF(ClothKinds kind) {
        ClothInfo cinfo;
        if (Clothes.TryGetObjectByType((int)kind, out cinfo)) {
            // Off
            if (cinfo.SlotType == ClothesSlotType.BODY)
                ClothCostumeOFF(kind);
            else
                ClothOtherOFF(kind, cinfo.SlotType);
            TakeDownSlots(cinfo);
            if (Change != null)
                Change(cinfo, false);
        }
    }

    /// <summary>
    /// Instantiates the costume prefab only to read its ModelDataPrefab. The mesh and material move
    /// onto the character's renderer, an optional Cap goes to the NECK anchor, and the temporary
    /// instance is destroyed.
    /// </summary>
    void ClothCostumeON(ClothKinds kind, ClothesSlotType slotType) {
        GameObject go = Object.Instantiate(GetPrefab(kind));
        ModelDataPrefab mdp = go.GetComponent<ModelDataPrefab>();
        Renderer.sharedMesh = mdp.Mesh;
        Renderer.material = mdp.Material;

        if (mdp.Cap != null) {
            // SetParent with true keeps world position, so the prefab's local offset is restored
            // afterwards.
            Vector3 ConstLocalPos = mdp.Cap.localPosition;
            mdp.Cap.SetParent(anchors.GetAnchor((int)ClothesSlotType.NECK), true);
            mdp.Cap.localPosition = ConstLocalPos;
            capAnchor = mdp.Cap;
        }
        Object.Destroy(mdp.gameObject, 0);
    }

    void ClothCostumeOFF(ClothKinds kind) {
        Renderer.sharedMesh = charMesh;
        Renderer.material = charMaterial;
        if (capAnchor != null) {
            Object.Destroy(capAnchor.gameObject);
            capAnchor = null;
        }
    }

    /// <summary>
    /// Instantiates at the anchor's pose, parents it, and registers it in slots so ClothOtherOFF
    /// can find and destroy it.
    /// </summary>
    void ClothOtherON(ClothKinds kind, ClothesSlotType slotType) {
        Transform anc = anchors.GetAnchor((int)slotType);
        var go = Object.Instantiate(GetPrefab(kind), anc.position, anc.rotation);
        go.transform.SetParent(anc, true);
        slots.AddObjectToSlot((int)slotType, go);
    }

    void ClothOtherOFF(ClothKinds kind, ClothesSlotType slotType) {
        GameObject go;
        if (slots.RemoveSlot((int)slotType, out go) && go != null)
            Object.Destroy(go);
    }

    /// <summary>
    /// Returns false when the garment registered in slotType lists slotType among its additional
    /// slots, meaning the slot is an extension of another garment. Example: a BODY costume that
    /// also claims HEAD blocks a HEAD item.
    /// </summary>
    bool CheckSlot(ClothesSlotType slotType) {
        ClothKinds siloted;
        ClothInfo ci;
        if (ClothesOnChar.TryGetValue((int)slotType, out siloted) && Clothes.TryGetObjectByType((int)siloted, out ci)) {
            var slot = ci.AdditionalSlots;

            if (slot != null) {
                foreach (var item in slot) {
                    if (item == slotType)
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Takes off a different garment in the new garment's main slot, then clears that key. For each
    /// additional slot, a different occupant is taken off, which clears its own entries through
    /// ClothOFF. An entry already holding the new kind is removed directly.
    /// </summary>
    void TakeDownSlots(ClothInfo newCloth) {
        var slot = newCloth.AdditionalSlots;
        ClothKinds siloted;
        ClothKinds newClothKind = (ClothKinds)newCloth.ID;
        if (ClothesOnChar.TryGetValue((int)newCloth.SlotType, out siloted) && siloted != newClothKind)
            ClothOFF(siloted);

        ClothesOnChar.Remove((int)newCloth.SlotType);
        if (slot != null) {
            for (int i = 0; i < slot.Length; i++) {
                int curSlot = (int)slot[i];
                if (ClothesOnChar.TryGetValue(curSlot, out siloted)) {
                    if (siloted != newClothKind)
                        ClothOFF(siloted);
                    else
                        ClothesOnChar.Remove(curSlot);
                }
            }
        }
    }

    /// <summary>
    /// Registers the new kind under its main slot and every additional slot.
    /// </summary>
    void TakeUpSlots(ClothInfo newCloth) {
        ClothKinds newClothKind = (ClothKinds)newCloth.ID;
        ClothesOnChar.Add((int)newCloth.SlotType, newClothKind);
        var slot = newCloth.AdditionalSlots;
        if (slot != null) {
            foreach (var item in slot) {
                ClothesOnChar.Add((int)item, newClothKind);
            }
        }
    }

    void PrintCurClothes(ClothKinds kind) {
    }

    /// <summary>
    /// Whether kind is owned, not whether it is worn.
    /// </summary>
    public bool GetClothStatus(ClothKinds kind) {
        return Clothes.CheckByType((int)kind);
    }

    /// <summary>
    /// AddCloth fires with true only when ClothFamilies reports the kind as newly added.
    /// </summary>
    public void AddClothes(ClothKinds kind) {
        if (Clothes.AddObjectByType((int)kind) && AddCloth != null) {
            AddCloth(kind, true);
        }
    }

    /// <summary>
    /// ClothON ignores kinds not owned, so adding must come first.
    /// </summary>
    public void AddAndDress(ClothKinds kind) {
        AddClothes(kind);
        ClothON(kind);
    }

    public ClothesSlotType GetSlotType(ClothKinds kind) {
        return StaticDataObjects.Clothes.GetInfo((int)kind).SlotType;
    }

    /// <summary>
    /// An owned kind is undressed first if worn, then removed; AddCloth fires with false only when
    /// removal succeeds.
    /// </summary>
    public void RemoveClothes(ClothKinds kind) {
        if (GetClothStatus(kind)) {
            if (GetClothDressStatus(kind))
                Dress(kind, false);

            if (Clothes.RemoveObjectByType((int)kind)) {
                if (AddCloth != null)
                    AddCloth(kind, false);
            }
        }
    }
}
/// <summary>
/// Countdown: Reset loads the configured time, Update subtracts TimeManager.TimeDeltaTime while
/// above zero, and CheckEnd returns 1 at or below zero, else 0. A module never Reset reports 1 at
/// once, as curTimer starts at 0. Example: Init(0.5), Reset, then steps of 0.2 give 0.3, 0.1, -0.1,
/// and CheckEnd turns 1 at the third.
/// </summary>
public class TimerActionModule {
    private float timeToWait;
    private float curTimer;

    public TimerActionModule(float timer = 0) {
        Init(timer);
    }

    public void Init(float timer) {
        timeToWait = timer;
    }

    public void Reset() {
        curTimer = timeToWait;
    }

    public void Update() {
        if (curTimer > 0)
            curTimer -= TimeManager.TimeDeltaTime;
    }

    public int CheckEnd() {
        return curTimer <= 0 ? 1 : 0;
    }
}
