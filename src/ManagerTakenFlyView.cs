/*
 * Singleton that shows floating text-and-sprite views on screen at world positions. Callers pass a
 * ParamsTakenFlyView to S_Add or Add. The nested spawner takes a pooled UITakenFlyView, applies
 * the params, converts the world position to screen space and activates the view, and the manager
 * tracks it in m_ActiveObjs. Each frame Update drives the tracked views; once a view reports
 * IsEnd, it is removed and handed back to the spawner, which deactivates and resets it before
 * returning it to the pool. Clear returns all tracked views at once. The spawner is created in
 * OnAwake, so Add relies on Awake having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerTakenFlyView : MonoSingleton<ManagerTakenFlyView>
{
    [SerializeField]
    private Transform m_ParentTakenFlyView;

    private SpawnerTakenFlyView m_Spawner;

    /// <summary>
    /// Views currently on screen, driven by Update and emptied by Clear.
    /// </summary>
    private List<UITakenFlyView> m_ActiveObjs
        = new List<UITakenFlyView>(30);
    /* -------------------------------------------------*/
    public class ParamsTakenFlyView
    {
        public string Text;

        public bool IsTextColor;
        public Color TextColor;

        public Sprite Sprite;

        public bool IsSpriteColor;
        public Color SpriteColor;

        public bool Positiv;

        /// <summary>
        /// World-space point; Get converts it to screen space through the main camera.
        /// </summary>
        public Vector3 Position;
    }

    private class SpawnerTakenFlyView
    {
        private ObjectsPool<UITakenFlyView> m_Pool;
        private GameObject m_Prefab;

        private Transform m_ParentTakenFlyView;

        public SpawnerTakenFlyView(Transform ParentTakenFlyView)
        {
            m_ParentTakenFlyView = ParentTakenFlyView;

            m_Prefab = PrefabsData.Get("TakenFlyView");
            m_Pool = new ObjectsPool<UITakenFlyView>(Factory, 30);
        }

        private bool Factory(out UITakenFlyView obj)
        {
            // Pool factory: instantiates the prefab and reports failure when the instance has no
            // UITakenFlyView component.
            obj = Object.Instantiate(m_Prefab).GetComponent<UITakenFlyView>();

            if (obj == null)
                return false;

            Transform trans = obj.transform;

            trans.SetParent(m_ParentTakenFlyView);
            // Scale is reset after parenting because SetParent keeps world scale by default, which
            // would distort local scale under a scaled UI parent.
            trans.localScale = TransUtil.V3One;

            return true;
        }

        public UITakenFlyView Get(ParamsTakenFlyView prms)
        {
            UITakenFlyView obj = m_Pool.Get();

            if (obj == null)
                return null;

            // Disabling the component stops Unity from calling its Update, so only the manager's
            // Update drives the view, once per frame.
            obj.enabled = false;

            obj.SetText(prms.Text, prms.Positiv);

            // Colors are overridden only when their flag is set; otherwise the view keeps the
            // colors it already has.
            if (prms.IsTextColor)
                obj.SetColorText(prms.TextColor);

            obj.SetSprite(prms.Sprite);

            if (prms.IsSpriteColor)
                obj.SetColorImage(prms.SpriteColor);

            obj.Position = CameraUtillity.MainWorldToScreenPoint(prms.Position);

            obj.Active(true);

            return obj;
        }

        public void Return(UITakenFlyView obj)
        {
            // Hidden and reset before it goes back to the pool, ready for the next Get.
            obj.Active(false);

            obj.SetDefault();

            m_Pool.Return(obj);
        }
    }

    /* --------------------- STATIC ---------------------*/
    public static void S_Add(ParamsTakenFlyView prms)
    {
        // Calls are dropped while Can is false.
        if (Can)
            m_I.Add(prms);
    }

    public static void StaticClear()
    {
        if (Can)
            m_I.Clear();
    }

    /* --------------------- OVERRIDE ---------------------*/
    protected override void OnAwake()
    {
        m_Spawner = new SpawnerTakenFlyView(m_ParentTakenFlyView);
    }

    /* --------------------- PUBLIC ---------------------*/
    public void Add(ParamsTakenFlyView prms)
    {
        UITakenFlyView obj = m_Spawner.Get(prms);

        // A null from the spawner is simply not tracked.
        if (obj != null)
            m_ActiveObjs.Add(obj);
    }

    public void Clear()
    {
        UITakenFlyView view;

        // Walks backwards so RemoveAt does not shift entries still to be visited.
        for (int i = m_ActiveObjs.Count - 1; i >= 0; i--)
        {
            view = m_ActiveObjs[i];
            m_ActiveObjs.RemoveAt(i);

            // Destroyed views compare equal to null in Unity and are dropped without being
            // returned to the pool.
            if (view == null)
                continue;

            m_Spawner.Return(view);
        }
    }

    /* --------------------- UPDATE ---------------------*/
    private void Update()
    {
        UITakenFlyView view;

        // The backward loop allows removal mid-iteration; a finished view is returned before
        // another Update, so it is never updated after IsEnd.
        for (int i = m_ActiveObjs.Count - 1; i >= 0; i--)
        {
            view = m_ActiveObjs[i];

            if (view == null)
            {
                m_ActiveObjs.RemoveAt(i);
                continue;
            }

            if (view.IsEnd)
            {
                m_ActiveObjs.RemoveAt(i);

                m_Spawner.Return(view);

                continue;
            }

            m_ActiveObjs[i].Update();
        }
    }
}
