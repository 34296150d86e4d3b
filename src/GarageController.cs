/*
 * Keeps a limited list of vehicles parked in the garage, persisted through StaticData as a
 * delimited string plus a slot count, and turns live vehicles into list entries and back. A
 * vehicle entering the inner trigger zone is packed: its category, type, name and colour are
 * stored under a new slot ID, VehicleActionWithGarage listeners are told, the player is ejected
 * and the vehicle destroyed. UnpackVehicle reverses this by spawning the stored vehicle at the
 * inner zone and seating the player in it. SaveElement owns the list and registers its Save method
 * with StaticData, so saving reads the list as it stands.
 */
using System;
using System.Text;
using UnityEngine;

public class GarageController : MonoBehaviour
{    
    /// <summary>
    /// Stored entry for one vehicle; after the base constructor, Type is overwritten with the
    /// category and ID with the vehicle type, which is how Get, UnpackVehicle and
    /// CreateModelVehicleFromGarage read them back.
    /// </summary>
    private class SaveVehicleInfo : IdentifierClass
    {
        public byte[] Color;

        public CategoryVehicle Category;

        public int SlotID;

        public SaveVehicleInfo(CategoryVehicle category, string name, int type, int slotID, byte[] color = null) : base(type, -1, name)
        {
            this.Category = category;
            this.SlotID = slotID;
            this.Type = (int)category;
            this.ID = type;
            // A missing or short colour becomes opaque white; longer arrays are cut to their first
            // four bytes, so Color holds four bytes from this constructor.
            if (color == null || color.Length < 4)
            {
                this.Color = new byte[] { 255, 255, 255, 255 };
            }
            else
            {
                this.Color = new byte[] { color[0], color[1], color[2], color[3] };
            }
        }

        public SaveVehicleInfo(CategoryVehicle category, string name, int type, int slotID, Color32 color) : base(type, -1, name)
        {
            Type = (int)category;
            this.ID = type;
            this.Category = category;
            this.SlotID = slotID;
            this.Color = new byte[] { color.r, color.g, color.b, color.a };
        }

        public void SetColor(Color32 color)
        {
            this.Color[0] = color.r;
            this.Color[1] = color.g;
            this.Color[2] = color.b;
            this.Color[3] = color.a;
        }

        public Color32 GetColor()
        {
            return new Color32(Color[0], Color[1], Color[2], Color[3]);
        }
    }

    /// <summary>
    /// Serialised form: entries joined by ';', each as category|name|ID|r_g_b_a; for example, an
    /// entry ending in |5|255_0_0_255 has vehicle type 5 and opaque red.
    /// </summary>
    private class SaveElement
    {
        private const string NameElem = "HouseVehicles";

        private const string NameCount = "CountHouseVehicles";

        private const char sep = '|';

        private const char sep2 = '_';

        private const char sep3 = ';';

        private const int capacity = 39;

        private int countSlots;

        public int CountSlots
        {
            get { return countSlots; }
            set { countSlots = value; }
        }

        public System.Collections.Generic.List<SaveVehicleInfo> SaveInfo;

        private StringBuilder sb;

        public SaveElement(int capacity)
        {
            SaveInfo = new System.Collections.Generic.List<SaveVehicleInfo>(capacity);
            // Any positive capacity is used as is; zero gives a starting capacity of 1.
            sb = new StringBuilder(capacity * capacity > 0 ? capacity : 1);
            Init();
        }

        /// <summary>
        /// Stored values are read before the records are removed and registered again with
        /// callbacks, so later saves take the slot count and the list from this object.
        /// </summary>
        private void Init()
        {
            // When no count is stored, the default is DefaultCountSlots, written as "3".
            LoadCount(StaticData.GetElement(NameCount, DefaultCountSlots.ToString()));
            Load(StaticData.GetElement(NameElem, string.Empty));
            StaticData.RemoveRecord(NameElem);
            StaticData.RemoveRecord(NameCount);
            StaticData.AddSaveRecord(NameElem, null, Save, false);
            StaticData.AddSaveRecord(NameCount, null, () => { return countSlots.ToString(); }, false);
        }

        /// <summary>
        /// Unparseable or negative counts fall back to DefaultCountSlots; zero is kept and leaves
        /// the garage with no room, since PackVehicle then reports Full.
        /// </summary>
        private void LoadCount(string record)
        {
            if (!int.TryParse(record, out countSlots))
            {
                countSlots = DefaultCountSlots;
            }
            if (countSlots < 0)
            {
                countSlots = DefaultCountSlots;
            }
        }

        /// <summary>
        /// The shared builder is emptied after use, so repeated saves do not accumulate text; an
        /// empty list yields an empty string.
        /// </summary>
        private string Save()
        {
            if (SaveInfo == null)
            {
                return string.Empty;
            }
            int count = SaveInfo.Count;
            for (int i = 0; i < count - 1; i++)
            {
                GetStringOneElement(SaveInfo[i]);
                sb.Append(sep3);
            }
            if (count > 0)
            {
                GetStringOneElement(SaveInfo[count - 1]);
            }
            string str = sb.ToString(0, sb.Length);
            sb.Remove(0, sb.Length);
            return str;
        }

        private void GetStringOneElement(SaveVehicleInfo info)
        {
            sb.Append(info.Category).Append(sep).Append(info.Name).Append(sep).Append(info.ID).Append(sep);
            // Writes the first three bytes, each followed by '_', then byte 3, giving for example
            // 255_0_0_255; this expects the four-byte colour.
            for (int j = 0; j < info.Color.Length - 1; j++)
            {
                sb.Append(info.Color[j]).Append(sep2);
            }
            sb.Append(info.Color[3]);
        }

        private void SetOneElement(string entry)
        {
            int type;
            string name;
            CategoryVehicle category;
            byte[] color;
            // Entries with fewer than four '|' fields, a non-numeric type or fewer than four valid
            // colour bytes are skipped; the category goes through Enum.Parse, case-insensitive.
            var parts = new System.Collections.Generic.List<string>(entry.Split(sep));
            if (parts.Count < 4)
            {
                return;
            }
            category = (CategoryVehicle)Enum.Parse(typeof(CategoryVehicle), parts[0], true);
            name = parts[1];
            if (!int.TryParse(parts[2], out type))
            {
                return;
            }
            parts = new System.Collections.Generic.List<string>(parts[3].Split(sep2));
            if (parts.Count < 4)
            {
                return;
            }
            color = new byte[4];
            for (int i = 0; i < color.Length; i++)
            {
                if (!byte.TryParse(parts[i], out color[i]))
                {
                    return;
                }
            }
            // Loaded entries get a SlotID equal to their position in the list, so the first valid
            // entries become slots 0, 1, 2 in order.
            SaveInfo.Add(new SaveVehicleInfo(category, name, type, SaveInfo.Count, color));
        }

        private void Load(string record)
        {
            if (string.IsNullOrEmpty(record))
            {
                return;
            }
            var vehicles = record.Split(sep3);
            if (vehicles.Length == 0)
            {
                return;
            }
            // Only the first countSlots entries are read; with a count of 3 and five stored
            // entries the last two are dropped, and a skipped entry still uses up one of those
            // positions.
            int len = Math.Min(vehicles.Length, countSlots);
            for (int i = 0; i < len; i++)
            {
                SetOneElement(vehicles[i]);
            }
        }

        public void Add(CategoryVehicle category, string name, int type, int slotID, Color32 color)
        {
            SaveInfo.Add(new SaveVehicleInfo(category, name, type, slotID, color));
        }

        /// <summary>
        /// Searches by vehicle type (ID) from the end of the list, so with duplicates the most
        /// recently added entry wins.
        /// </summary>
        public SaveVehicleInfo Get(int type)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].ID == type)
                {
                    return SaveInfo[i];
                }
            }
            return null;
        }

        public SaveVehicleInfo GetBySlotID(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID)
                {
                    return SaveInfo[i];
                }
            }
            return null;
        }

        public void RemoveSlot(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID)
                {
                    SaveInfo.RemoveAt(i);
                    return;
                }
            }
        }

        public SaveVehicleInfo GetAndRemoveBySlot(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID)
                {
                    SaveVehicleInfo info = SaveInfo[i];
                    SaveInfo.RemoveAt(i);
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns default(Color32), all channels zero, when no entry has that slot.
        /// </summary>
        public Color32 GetColorBySlotID(int slot)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slot)
                {
                    return SaveInfo[i].GetColor();
                }
            }
            return default(Color32);
        }
    }
    
    // singleton
    public static GarageController I;

    public const int DefaultCountSlots = 3;

    private enum StatusPackInGarage
    {
        OK = 0,
        Full = 1,
        Error = 2,
        LAST = 3,
    }

    /// <summary>
    /// Called with the entry, its slot and true when a vehicle is stored or restored at start, and
    /// with false when it is taken out.
    /// </summary>
    public Action<IdentifierClass, int, bool> VehicleActionWithGarage;

    public Action OutFromGarageOnVehicle;

    /// <summary>
    /// Next slot ID to hand out; it only grows, so slot IDs stay distinct within a session.
    /// </summary>
    private int maxSlotID;

    private string[] messages;

    private SaveElement saveElement;

    /// <summary>
    /// Transform для позиции гаража (куда ставить машнину, которая хранится в гараже).
    /// </summary>
    public Transform GaragePosition;

    /// <summary>
    /// Transform для позиции игрока, когда машина отправилась в гараж.
    /// </summary>
    public Transform PlayerPosition;

    [SerializeField]
    private DoorLerped carDoor;

    public TriggerZone GarageTZ;

    public TriggerZone InnerGarageTZ;

    /// <summary>
    /// Инициализация хранилища "HouseVehicles"
    /// </summary>
    private void InitSave()
    {
        // создаем средний списко для хранения
        this.saveElement = new SaveElement(6);

        // Loaded entries occupy slots 0 to Count-1, so new slots continue from Count; with two
        // stored vehicles the next packed one gets slot 2.
        this.maxSlotID += this.saveElement.SaveInfo.Count;
    }

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;

        InitSave();
        // Only Full has text; OK and Error stay null, and Messages skips indices at or past LAST.
        messages = new string[(int)StatusPackInGarage.LAST];
        messages[(int)StatusPackInGarage.Full] = StaticData.RUL ? "Гараж полон" : "Garage is full";
    }

    private void Start()
    {
        // Восстанавливаем хранимые транспортные средства
        for (int i = saveElement.SaveInfo.Count - 1; i >= 0; i--)
        {
            // Start runs after every Awake, so listeners that subscribed in their own Awake or
            // OnEnable receive each restored entry; the index passed equals the loaded SlotID.
            SaveVehicleInfo info = saveElement.SaveInfo[i];
            if (VehicleActionWithGarage != null)
            {
                VehicleActionWithGarage(info, i, true);
            }
        }
    }

    private void OnEnable()
    {
        // Paired with OnDisable, so a disabled garage stops reacting to either zone.
        GarageTZ.Enter += CheckSpaceInGarage;
        InnerGarageTZ.EnterSender += OnTriggerZoneEnter;
    }

    private void OnDisable()
    {
        GarageTZ.Enter -= CheckSpaceInGarage;
        InnerGarageTZ.EnterSender -= OnTriggerZoneEnter;
    }

    private void OpenGarage(VehicleInfo vehicle)
    {
        // проверяем машину на возможность отправки в гараж и отправляем её
        // сообщим, если что-то не так
        if (PackVehicle(vehicle) == StatusPackInGarage.Full)
        {
            Messages(StatusPackInGarage.Full);
        }
        // сбрасываем позицию игрока
        PlayerController.I.PlayerTarget.TF.position = PlayerPosition.position;
    }

    /// <summary>
    /// Отправка транспортного средства в гараж.
    /// </summary>
    /// <param name="vehicle"></param>
    /// <returns>Возвращает OK, если транспортное средство помещено в гараж,
    /// Error - если произошла ошибка, Full - если нет свободных мест в гараже</returns>
    private StatusPackInGarage PackVehicle(VehicleInfo vehicle)
    {
        // если описатель отправляемого в гараж транспортного средства - null
        if (vehicle == null)
        {
            return StatusPackInGarage.Error;
        }
        // есть ли свободный слот для транспорта
        // The check uses ==, not >=, so a list already over the count would never report Full.
        if (saveElement.CountSlots == saveElement.SaveInfo.Count)
        {
            return StatusPackInGarage.Full;
        }
        // добавляем в массив информацию об отправляемом в гараж транспортном средстве
        saveElement.Add(vehicle.VehicleType, vehicle.ID.Name, vehicle.ID.ID, maxSlotID,
            vehicle.DetailsVehicle.ModelMaterial.color);
        // Listeners are told before maxSlotID is incremented, so they receive the slot just
        // assigned; the player is ejected before the vehicle object is destroyed.
        if (VehicleActionWithGarage != null)
        {
            VehicleActionWithGarage(vehicle.ID, maxSlotID, true);
        }
        maxSlotID++;
        GetOutOfVehicle();
        Destroy(vehicle.GO, 0f);
        return StatusPackInGarage.OK;
    }

    private void CheckSpaceInGarage()
    {
        // Warns on entering the outer zone when full, before the vehicle reaches the inner zone
        // that packs it.
        if (saveElement.CountSlots == saveElement.SaveInfo.Count)
        {
            Messages(StatusPackInGarage.Full);
        }
    }

    private void Messages(StatusPackInGarage status)
    {
        if ((int)status >= messages.Length)
        {
            return;
        }
        DialogViewer.I.ManualShow(messages[(int)status], false, 5f);
    }

    private VehicleInfo CreateVehicle(CategoryVehicle category, int type, Color color)
    {
        return VehiclesMiscStaticData.CreateVehicleWithColor((int)category, type,
            this.InnerGarageTZ.TF.position, this.InnerGarageTZ.TF.rotation,
            color);
    }

    public bool TryPackVehicle(VehicleInfo vehicle)
    {
        return PackVehicle(vehicle) == StatusPackInGarage.OK;
    }

    public bool TryPackVehicle(GameObject vehicle)
    {
        // A null GameObject returns true without packing anything; an object without VehicleInfo
        // reaches PackVehicle as null and returns false.
        if (vehicle == null)
        {
            return true;
        }
        return vehicle != null && TryPackVehicle(vehicle.GetComponent<VehicleInfo>());
    }

    public void UnpackVehicle(int slot)
    {
        SaveVehicleInfo info = saveElement.GetAndRemoveBySlot(slot);
        if (info == null)
        {
            return;
        }        
        if (VehicleActionWithGarage != null)
        {
            VehicleActionWithGarage(info, slot, false);
        }
        
        // The new vehicle is spawned at the inner zone's transform, so its enter handler is
        // detached first to keep it from packing the car straight back; Invoke restores it after
        // one second by method name, so renaming ResetTriggerZoneAfterUnpack breaks that.
        InnerGarageTZ.EnterSender -= OnTriggerZoneEnter;
        SeatInVehicle(CreateVehicle((CategoryVehicle)info.Type, info.ID, info.GetColor()));
        if (OutFromGarageOnVehicle != null)
        {
            OutFromGarageOnVehicle();
        }
        if (GarageTZ)
        {
            GarageTZ.UseExit();
        }

        this.Invoke("ResetTriggerZoneAfterUnpack", 1f);
    }

    private void ResetTriggerZoneAfterUnpack()
    {
        InnerGarageTZ.EnterSender += OnTriggerZoneEnter;
    }

    /// <summary>
    /// Создание модели транспортного средства, настройка цвета в зависимости от сохраненного
    /// цвета в гараже
    /// </summary>
    /// <param name="Slot"></param>
    /// <returns></returns>
    public GameObject CreateModelVehicleFromGarage(int Slot)
    {
        // Получаем информацию о машине на определенном слоте
        SaveVehicleInfo info = saveElement.GetBySlotID(Slot);
        // The stored entry stays in place; the method returns null when the slot is empty, and a
        // model without RandomVehicleColor is returned without its colour set.
        if (info == null)
        {
            return null;
        }
        // создаем корректную и настроенную модель
        GameObject model = VehiclesMiscStaticData.CreateInstanceCarByID((int)info.Category, info.ID, PrefabTypeVehicle.MODEL);
        // настраиваем цвет
        if (model != null)
        {
            RandomVehicleColor vehicleColor = model.GetComponentInChildren<RandomVehicleColor>();
            if (vehicleColor != null)
            {
                vehicleColor.Set(true, info.GetColor());
            }
        }
        return model;
    }

    /// <summary>
    /// Срабатывает при попадании транспортного средства в зону действий тригера гаража.
    /// </summary>
    /// <param name="vehicle"></param>
    private void OnTriggerZoneEnter(GameObject vehicle)
    {
        VehicleInfo vehicleInfo = vehicle.GetComponent<VehicleInfo>();
        // Only InnerGarageTZ raises this; entering GarageTZ just warns through CheckSpaceInGarage.
        if (vehicleInfo == null || vehicleInfo.DetailsVehicle.BlockEnterToGarage)
        {
            return;
        }
        OpenGarage(vehicleInfo);
    }

    private void GetOutOfVehicle()
    {
        PlayerController.I.VehicleControl.ForceGetOutOfVehicle(true);
    }

    private void SeatInVehicle(VehicleInfo vehicle)
    {
        PlayerController.I.VehicleControl.ForceSeatInVehicle(vehicle);
    }

    /// <summary>
    /// Срабатывает, когда транспортное средство покинуло зону действия тригера гаража
    /// </summary>
    private void OnTriggerZoneExit()
    {
        InnerGarageTZ.IgnoreMessage = false;
    }
}
