/*
 * Turns whatever the aim probe hits into a target record and drives the on-screen aim marker and
 * health bar from it. TargetInfo.Set resolves a GameObject into its ITargetable and ILifeControl
 * components. ControllerTargetInfo.SetTarget receives such a record, checks its distance to the
 * player, and then either hands it to every registered module through Set or tells them all to
 * Delete. Each frame, Update calls the modules' Update while the record is still a target. Once it
 * stops being one, the modules are deleted and the record is cleared a single time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct TargetInfo
{
    public GameObject Target;
    public Transform TargetTF;

    public ILifeControl LifeControl;
    public ITargetable Targetable;

    /// <summary>
    /// Each component is looked for in the object and its children first, then in its parents. Both
    /// must be found or the record is cleared, so a false return never leaves a half-filled record.
    /// </summary>
    public bool Set(GameObject target)
    {
        if (target == null)
        {
            Clear();
            return false;
        }
        var targetable = target.GetComponentInChildren<ITargetable>();
        if (targetable == null)
        {
            targetable = target.GetComponentInParent<ITargetable>();
        }
        bool result = targetable != null;
        if (result)
        {
            var life = target.GetComponentInChildren<ILifeControl>();
            if (life == null)
            {
                life = target.GetComponentInParent<ILifeControl>();
            }
            result = life != null;
            if (result)
            {
                Target = target;
                TargetTF = Target.transform;
                LifeControl = life;
                Targetable = targetable;
            }
        }

        if (!result)
        {
            Clear();
        }
        return result;
    }

    public void Clear()
    {
        Target = null;
        TargetTF = null;
        LifeControl = null;
        Targetable = null;
    }

    public bool IsTarget
    {
        // activeSelf reads only the object's own flag, so a target under a disabled parent still
        // counts as a target here.
        get { return Target != null && Target.activeSelf && Targetable != null && Targetable.TargetOptions != TargetableOptions.NonTargetable; }
    }

}

public class ControllerTargetInfo : MonoSingleton<ControllerTargetInfo>, IAimTargetDependency, ITargetDependency<TargetInfo>
{
    [SerializeField]
    private UITargetInfo UI;

    /// <summary>
    /// Holds the record last passed to SetTarget; Update reads it every frame and clears it once it
    /// stops being a target.
    /// </summary>
    TargetInfo m_TargetInfo = new TargetInfo();

    /// <summary>
    /// Set while Update last ran the modules on a live target. It lets Update delete the modules
    /// and clear the record once when targeting stops, rather than on every frame.
    /// </summary>
    private bool m_DirtyIsTarget = false;

    [SerializeField]
    private bool active = true;

    [SerializeField]
    private float m_MaxDistance = 15f;

    [SerializeField]
    private float m_MaxDistanceFull = 22f;

    [SerializeField]
    private float percentHeightAdditionalAboveBounds = .2f;

    private List<IAimTargetModule> m_Modules = new List<IAimTargetModule>(10);

    /// <summary>
    /// Turning off deletes module state at once; if a target was being shown, Update then clears
    /// the record on the next frame.
    /// </summary>
    public void Active(bool state)
    {
        if (state == false)
        {
            DeleteFromModules();
        }
        active = state;
    }

    /// <summary>
    /// Start calls this, so UI must already have its AimBar and InfoBar assigned at that point.
    /// </summary>
    private void TempInit()
    {
        AddModule(new TargetAim(UI.AimBar));
        AddModule(new TargetHpBar(UI.InfoBar, percentHeightAdditionalAboveBounds));
    }

    /// <summary>
    /// Duplicate registrations are ignored, so each module receives each broadcast once.
    /// </summary>
    public void AddModule(IAimTargetModule module)
    {
        if (m_Modules.Contains(module))
        {
            return;
        }
        m_Modules.Add(module);
    }

    public void RemoveModule(IAimTargetModule module)
    {
        m_Modules.Remove(module);
    }

    /// <summary>
    /// All three broadcasts walk the list from the end, so a module that removes itself during the
    /// call does not make the loop skip the next one.
    /// </summary>
    void DeleteFromModules()
    {
        for (int i = m_Modules.Count - 1; i >= 0; i--)
        {
            m_Modules[i].Delete();
        }
    }

    void SetToModules()
    {
        for (int i = m_Modules.Count - 1; i >= 0; i--)
        {
            m_Modules[i].Set(m_TargetInfo);
        }
    }

    void UpdateModules()
    {
        for (int i = m_Modules.Count - 1; i >= 0; i--)
        {
            m_Modules[i].Update();
        }
    }

    /// <summary>
    /// A record without a Target only deletes the modules and leaves the stored record as it was.
    /// Otherwise the record is stored first, even when it is out of range, and is then sent or
    /// withdrawn depending on CheckDistance.
    /// </summary>
    public void SetTarget(TargetInfo info)
    {
        if (info.Target == null)
        {
            DeleteFromModules();
            return;
        }
        m_TargetInfo = info;
        bool state = CheckDistance(info.TargetTF.position);
        if (state)
        {
            SetToModules();
        }
        else
        {
            DeleteFromModules();
        }
    }

    /// <summary>
    /// Compares squared distances to avoid a square root. Distances below m_MaxDistance and
    /// distances between the two limits both give true; only distances beyond m_MaxDistanceFull
    /// give false. With 15 and 22, a distance of 18 gives 324, which is neither under 225 nor over
    /// 484, so the result is true; a distance of 23 gives 529, which is over 484, so the result is
    /// false.
    /// </summary>
    bool CheckDistance(Vector3 pos)
    {
        bool result = false;
        // Reads the player singleton, so a PlayerController with a PlayerTarget must exist
        // whenever SetTarget gets a non-empty record.
        float d = (pos - MonoSingleton<PlayerController>.I.PlayerTarget.TF.position).sqrMagnitude;
        if (d < m_MaxDistance * m_MaxDistance)
        {
            result = true;
        }
        else  if (d > m_MaxDistanceFull * m_MaxDistanceFull)
        {
            result = false;
        }
        else
        {
            result = true;
        }
        return result;
    }

    private void ShowUI(bool state)
    {
    }

    void Start()
    {
        TempInit();
        ShowUI(false);
    }

    /// <summary>
    /// Runs the modules only while the controller is active and the record is a target. On the
    /// first frame after that stops, the modules are deleted and the record is cleared; later
    /// frames do nothing until a target returns.
    /// </summary>
    void Update()
    {
        bool state = active && m_TargetInfo.IsTarget;
        if (state == false)
        {
            if (m_DirtyIsTarget)
            {
                DeleteFromModules();
                m_TargetInfo.Clear();
                m_DirtyIsTarget = false;
            }
            return;
        }
        m_DirtyIsTarget = true;
        UpdateModules();
    }

    /// <summary>
    /// Health bar module: it follows the target's health through ILifeControl events and places the
    /// bar above the target's bounds on each Update.
    /// </summary>
    class TargetHpBar : IAimTargetModule
    {
        private UITargetInfoBar UI;

        private TargetInfo m_TargetInfo;

        private float m_PercentHeightAdditionalAboveBounds;

        const int RenderCap = 100;

        private ITotalBounds m_TotalBounds;
        private Renderer m_Renderer;

        public TargetHpBar(UITargetInfoBar ui, float percentHeightAdditionalAboveBounds)
        {
            UI = ui;
            m_PercentHeightAdditionalAboveBounds = percentHeightAdditionalAboveBounds;
        }

        void IAimTargetModule.Delete()
        {
            InnerDelete();
        }

        void InnerDelete()
        {
            Unsubscribes();
            m_TotalBounds = null;
            m_Renderer = null;
            m_TargetInfo.Clear();
            UI.SetActive(false);
        }

        void Unsubscribes()
        {
            var life = m_TargetInfo.LifeControl;
            if (life != null)
            {
                life.ChangeHealth -= OnChangeHealth;
                life.EmptyDeath -= OnDeath;
            }
        }

        void Subscribes()
        {
            var life = m_TargetInfo.LifeControl;
            if (life != null)
            {
                life.ChangeHealth += OnChangeHealth;
                life.EmptyDeath += OnDeath;
                // Pushes the current health at once, so the bar is correct before the first change
                // event.
                OnChangeHealth(life.HealthPoints);
            }
        }

        /// <summary>
        /// Passing the same Target again only refreshes position and visibility, or deletes when
        /// both records are empty. A new Target moves the health subscriptions from the old life
        /// component to the new one. It then looks for something to measure height from: first an
        /// ITotalBounds in children or parents, otherwise the last MeshRenderer or
        /// SkinnedMeshRenderer among all children, including inactive ones.
        /// </summary>
        void IAimTargetModule.Set(TargetInfo info)
        {
            if (info.Target == m_TargetInfo.Target)
            {
                if (m_TargetInfo.Target != null)
                {
                    InnerUpdate();
                }
                else
                {
                    InnerDelete();
                }
                return;
            }
            Unsubscribes();
            m_TargetInfo = info;
            Subscribes();

            m_TotalBounds = info.Target.GetComponentInChildren<ITotalBounds>();
            if (m_TotalBounds == null)
            {
                m_TotalBounds = info.Target.GetComponentInParent<ITotalBounds>();
            }
            if (m_TotalBounds == null)
            {
                m_RenderList.Clear();
                // m_RenderList is static and shared by every instance; it is cleared and refilled
                // here so one list is reused.
                info.Target.GetComponentsInChildren(true, m_RenderList);
                for (int i = m_RenderList.Count - 1; i >= 0; i--)
                {
                    if (m_RenderList[i] is MeshRenderer || m_RenderList[i] is SkinnedMeshRenderer)
                    {
                        m_Renderer = m_RenderList[i];
                        break;
                    }
                }
            }
            InnerUpdate();
        }

        bool CheckLife
        {
            get
            {
                var life = m_TargetInfo.LifeControl;
                // True only when a life component exists and reports Lived.
                return !(life == null || life.Lived == false);
            }
        }

        /// <summary>
        /// Shows the bar only for a living target whose options ask for an HP bar; in every other
        /// case the bar is hidden.
        /// </summary>
        void InnerUpdate()
        {
            if (CheckLife && m_TargetInfo.Targetable.TargetOptions == TargetableOptions.TargetableWithHPBar)
            {
                //стандартный вариант по позиции
                Vector3 pos = m_TargetInfo.TargetTF.position;
                //если есть границы - находим позицию высоты - чтобы был над головой

                if (m_TotalBounds != null || m_Renderer != null)
                {
                    Bounds bounds = m_TotalBounds != null ? m_TotalBounds.Bounds : m_Renderer.bounds;
                    Vector3 extents = bounds.extents;
                    Vector3 size = bounds.size;
                    Vector3 center = bounds.center;
                    // The probe point lies above the box by its largest extent, so ClosestPoint
                    // clamps it to the centre of the top face. Only y is used: with a centre y of
                    // 1, an extents y of 1 and a factor of 0.2, the top is at 2 and the bar sits
                    // at 2 + 1 × 0.2 = 2.2. The x and z values stay at the transform's position.
                    Vector3 closestPoint = bounds.ClosestPoint(center + TransUtil.V3Up * Mathf.Max(extents.x, extents.y, extents.z));
                    pos.y = (closestPoint + (closestPoint - center) * m_PercentHeightAdditionalAboveBounds).y;
                }
                else
                {
                    // Without any bounds, the bar sits a fixed 2.25 units above the pivot.
                    pos += TransUtil.V3Up * 2.25f;
                }

                UI.SetPosition(pos);
                UI.SetActive(true);
            }
            else
            {
                UI.SetActive(false);
            }
        }

        void IAimTargetModule.Update()
        {
            InnerUpdate();
        }

        /// <summary>
        /// Stops listening once the target dies. A later Unsubscribes call does no harm, because
        /// removing a handler that is not attached does nothing.
        /// </summary>
        void OnDeath()
        {
            Unsubscribes();
        }

        void OnChangeHealth(FloatValue info)
        {
            UI.SetHealth(info.Value, info.Max);
        }

        static private List<Renderer> m_RenderList = new List<Renderer>(RenderCap);
    }

    /// <summary>
    /// Aim marker module: it switches the crosshair sprite to on while the target is alive.
    /// </summary>
    class TargetAim : IAimTargetModule
    {
        UIAimChange m_UI;

        TargetInfo m_TargetInfo;

        public TargetAim(UIAimChange aim)
        {
            m_UI = aim;
        }

        void IAimTargetModule.Delete()
        {
            m_TargetInfo.Clear();
            SetAim(false);
        }

        void SetAim(bool aim)
        {
            m_UI.SetAim(aim);
        }

        /// <summary>
        /// LifeControl is read without a null check, so the record must have one; records filled by
        /// TargetInfo.Set have one whenever Target is set.
        /// </summary>
        void IAimTargetModule.Set(TargetInfo info)
        {
            m_TargetInfo = info;
            SetAim(m_TargetInfo.LifeControl.Lived);
        }

        void IAimTargetModule.Update()
        {
            // Checks each link in turn, so a cleared record or a destroyed target turns the marker
            // off.
            SetAim(m_TargetInfo.Target != null && m_TargetInfo.LifeControl != null && m_TargetInfo.LifeControl.Lived);
        }
    }
}
