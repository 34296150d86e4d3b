/*
 * Tracks each registered MappedObject and keeps a pair of icons for it, one on the world map and
 * one on the minimap. Registry takes a pooled MapObject and binds it. RemoveObject, or a destroyed
 * MappedObject found during the update, resets the MapObject and returns it to the pool. Each
 * LateUpdate recomputes the world-to-minimap scale from the minimap camera, fades icons below
 * disablePriority, hides icons beyond their MaxDist from the player and repositions the visible
 * ones. It then aligns the player arrow and the minimap player icon with the player and camera
 * headings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameMaps
{
    public class MapObjectController : MonoSingleton<MapObjectController>
    {
        public const float SIZE_MINIMAP = 100f;
        /// <summary>
        /// Both roots return null when Can is false, so icons created at that point get no parent.
        /// </summary>
        public static Transform MapIconsRoot => Can ? I.mapIconsRoot : null;
        public static RectTransform MinimapIconsRoot => Can ? I.m_UI.RootIcons : null;

        /// <summary>
        /// Pool of reusable MapObjects; each one owns instantiated icon objects, so returning it to
        /// the pool avoids recreating prefabs.
        /// </summary>
        private IPool<MapObject> poolMapObjects;
        /// <summary>
        /// Live bindings, walked from the end so that RemoveAt inside a loop never skips an entry.
        /// </summary>
        private List<MapObject> ListMapObjects = new List<MapObject>();

        [SerializeField] private UIMiniMap m_UI;
        public Camera MiniMapCamera;
        public Transform mapIconsRoot;
        public Transform playerMapArrow;

        private MapObject mo;
        
        /// <summary>
        /// Scratch vectors reused every frame: pos holds the player position, _pos the offset from
        /// the player to one object.
        /// </summary>
        private Vector3 _pos;
        private Vector3 pos;

        private static Vector3 playerMapArrowStartScale;

        /// <summary>
        /// Minimap icons whose Priority is below this value are drawn fully transparent; it starts
        /// at 0.
        /// </summary>
        private int disablePriority;

        [ContextMenu("test")]
        private void test()
        {
            IconsLessThanPriority(PriorityMapIcon.Mission);
        }
        [ContextMenu("test2")]
        private void test2()
        {
            // -1 is below any priority of zero or more, so no icon is faded.
            IconsLessThanPriority(-1);
        }

        public void Active(bool state)
        {
            
        }
        public void IconsLessThanPriority(PriorityMapIcon priority)
        {
            disablePriority = (int)priority;
        }
        public void IconsLessThanPriority(int priority)
        {
            disablePriority = priority;
        }

        /// <summary>
        /// Ignores a MappedObject that is already bound, so registering twice is harmless. If the
        /// pool cannot hand out a MapObject, the object simply stays off the map.
        /// </summary>
        public void Registry(MappedObject obj)
        {
            for (int i = ListMapObjects.Count - 1; i >= 0; i--)
            {
                if (ListMapObjects[i].MetricaInfo == obj)
                {
                    return;
                }
            }
            if (poolMapObjects.TryGet(out MapObject mo))
            {
                mo.SetObject(obj);
                ListMapObjects.Add(mo);
            }
        }
        /// <summary>
        /// Called from MappedObject.OnDisable, when the controller may already be gone; Can guards
        /// that case.
        /// </summary>
        public static void StaticRemoveObject(MappedObject obj)
        {
            if (Can)
            {
                m_I.RemoveObject(obj);
            }
        }
        public void RemoveObject(MappedObject obj)
        {
            // A destroyed MappedObject compares equal to null in Unity; the update loop reclaims
            // such entries itself.
            if (obj == null || obj.gameObject == null)
            {
                return;
            }
            MapObject mo;
            for (int i = ListMapObjects.Count - 1; i >= 0; i--)
            {
                mo = ListMapObjects[i];
                // Stops at the first match, since Registry keeps at most one binding per
                // MappedObject.
                if (mo.MetricaInfo == obj)
                {
                    mo.Reset();
                    poolMapObjects.Return(mo);
                    ListMapObjects.RemoveAt(i);
                    break;
                }
            }
        }
        
        private void ManualUpdate()
        {
            // Minimap units per world unit are SIZE_MINIMAP divided by the camera's orthographic
            // size: a size of 40 gives 100 / 40 = 2.5. A size at or near zero falls back to a
            // divisor of 1, giving 100, so there is no division by zero.
            float S = MiniMapCamera.orthographicSize;
            MiniMapIcon.realToMinimapCoeff = SIZE_MINIMAP / (S > 1e-05f ? S : 1f);

            pos = Player.CurrentObjectPlayerControl.position;

            for (int i = ListMapObjects.Count - 1; i >= 0; i--)
            {
                mo = ListMapObjects[i];
                // The MappedObject was destroyed without being removed (Unity null), so the
                // binding is reclaimed here.
                if(mo.MetricaInfo == null)
                {
                    mo.Reset();
                    poolMapObjects.Return(mo);
                    ListMapObjects.RemoveAt(i);
                    continue;
                }

                bool active = true;

                // Alpha is only ever 0 or 1, so icons below the threshold stay active but
                // invisible on the minimap. The world map icon is not affected.
                mo.LessVisibleMiniMapIcon(mo.MetricaInfo.Priority < disablePriority ? 0f : 1f);

                if (!mo.MetricaInfo.isAlwaysVisible)
                {
                    _pos = mo.MetricaInfo.Pos;
                    _pos.x -= pos.x;
                    _pos.y -= pos.y;
                    _pos.z -= pos.z;

                    // CurDist holds the squared distance, which is compared with MaxDist squared
                    // to avoid a square root. With MaxDist 25 the limit is 625; an offset of (15,
                    // 0, 20) gives 225 + 400 = 625, which is not below 625, so that icon is
                    // hidden.
                    mo.MetricaInfo.CurDist = (_pos.x * _pos.x + _pos.y * _pos.y + _pos.z * _pos.z);

                    active = mo.MetricaInfo.CurDist < mo.MetricaInfo.MaxDist * mo.MetricaInfo.MaxDist;

                    mo.Show
                    (
                        mo.MetricaInfo.CurDist < mo.MetricaInfo.MaxDist * mo.MetricaInfo.MaxDist
                    );
                }
                mo.Show(active);
                // Reposition does nothing for hidden icons, so only visible ones are moved and
                // rescaled.
                mo.Reposition(pos);
            }

            // The arrow keeps its own height and follows only the player's x and z.
            pos.y = playerMapArrow.position.y;
            playerMapArrow.position = pos;
            Vector3 rot = Player.CurrentObjectPlayerControl.rotation.eulerAngles;
            // The minimap player icon turns by camera yaw minus player yaw;
            // MiniMapIcon.SetPosition adds the same camera yaw to every other icon's bearing.
            m_UI.PlayerIconTF.localRotation = Quaternion.Euler(0f, 0f, FreeLookCam.I.camTrans.eulerAngles.y - rot.y);
            // The world map arrow is laid flat (90° about x) and turned by the negative player
            // yaw.
            playerMapArrow.localRotation = Quaternion.Euler(90f, 0f, -rot.y);
            // Scale follows the big map's zoom factor, applied to the arrow scale captured in
            // Start.
            playerMapArrow.localScale = NewMapController.I.mapScaleFactor * playerMapArrowStartScale;
        }
        bool FactoryMapObject(out MapObject mo)
        {
            mo = new MapObject();
            return mo != null;
        }

        protected override void OnAwake()
        {
            // The pool gets its factory and the value 20 here in OnAwake; it must exist before
            // Registry runs.
            poolMapObjects = new ObjectsPool<MapObject>(FactoryMapObject, 20);
        }
        void Start()
        {
            // Falls back to unit scale when no arrow is assigned. The static field keeps this base
            // scale for every later frame's zoom.
            playerMapArrowStartScale = playerMapArrow == null ? TransUtil.V3One : playerMapArrow.localScale;
        }
        void LateUpdate()
        {
            ManualUpdate();
        }
    }
    public class MapObject
    {
        /// <summary>
        /// The tracked component; null while the MapObject sits unused in the pool.
        /// </summary>
        public MappedObject MetricaInfo;
        private AnimationIcon animationIcon;
        private float prevAlpha = -1f;
        public MapObject(MappedObject obj = null)
        {
            // Each MapObject instantiates its own pair of icon prefabs once, and pooling reuses
            // them.
            animationIcon = new AnimationIcon();
            SetObject(obj);
        }
        public void Reset()
        {
            // Unbinds and hides only while the icon renderers still exist. Check returns true when
            // they were destroyed, and then nothing is touched.
            if (!animationIcon.Check())
            {
                SetObject(null);
                Show(false);
            }
        }
        public void SetObject(MappedObject obj)
        {
            MetricaInfo = obj;
            // Rotation and scale are reset before SetSprite, which then applies the scale derived
            // from the sprite and the flat map rotation.
            animationIcon.SetDefault();
            bool nullreference = obj == null;
            // A null object clears both sprites. Priority, pulsing and scaling are copied only
            // from a real object and only at binding time, so later changes to the MappedObject
            // are not picked up.
            animationIcon.SetSprite(nullreference ? null : obj.Sprite);
            if (nullreference == false)
            {
                animationIcon.SetPriority(obj.Priority);
                animationIcon.SetAnimations(obj.isPulsing);
                animationIcon.SetScaleable(obj.isMapScaleable);
            }
        }
        public void LessVisibleMiniMapIcon(float alpha)
        {
            if (prevAlpha == alpha) return;
            animationIcon.MiniMapIcon.Transparency(alpha);
        }
        public void Show(bool state)
        {
            // Comparing the minimap icon's actual active state as well as the cached flag keeps
            // the two in step even if that GameObject was toggled outside this class.
            if (animationIcon.isVisible != state || animationIcon.MiniMapIcon.ActiveSelf != state)
            {
                animationIcon.MapIcon.Active(state);
                animationIcon.MiniMapIcon.Active(state);
                animationIcon.isVisible = state;
            }
        }
        public void Reposition(Vector3 _pos)
        {
            if (!animationIcon.isVisible) return;

            if (animationIcon.MapIcon.isScaleable)
                animationIcon.MapIcon.Resize(NewMapController.I.mapScaleFactor * animationIcon.MapIcon.baseScale);

            // The world icon goes to the object's position. The minimap icon gets the offset from
            // the player, which MiniMapIcon turns into a rotated, clamped position.
            animationIcon.MapIcon.SetPosition(MetricaInfo.Pos);
            animationIcon.MiniMapIcon.SetPosition(MetricaInfo.Pos - _pos);
        }
    }
    public class AnimationIcon
    {
        private const float DefaultTimeFlashAnim = 3f;
        private const float defScale = 39.2f;
        public readonly MapIcon MapIcon;
        public readonly MiniMapIcon MiniMapIcon;
        public bool isVisible;
        private bool _activeAnimation;
        public bool activeAnimation => _activeAnimation;

        private static Quaternion defRot = Quaternion.Euler(90f, 0f, 0f);

        public AnimationIcon()
        {
            // Both prefabs come from PrefabsData; this runs for every new pooled MapObject.
            MapIcon = MonoBehaviour.Instantiate(PrefabsData.Get("IconMap")).GetComponent<MapIcon>();
            MiniMapIcon = MonoBehaviour.Instantiate(PrefabsData.Get("IconMiniMap")).GetComponent<MiniMapIcon>();
            MapIcon.Init(MapObjectController.MapIconsRoot);
            MiniMapIcon.Init(MapObjectController.MinimapIconsRoot);
        }

        public void SetScaleable(bool state)
        {
            MapIcon.isScaleable = state;
        }

        public bool Check()
        {
            return MapIcon.Icon == null
            || MapIcon.Icon.gameObject == null
            || MiniMapIcon.Icon == null
            || MapIcon.Icon.gameObject == null;
        }

        public void SetSprite(Sprite sprite)
        {
            if (Check()) return;

            if (sprite != null)
            {
                Vector3 scale;
                Vector3 extents = sprite.bounds.extents;
                // Scale divides defScale by twice the sprite's size (extents are half-sizes), so
                // every sprite ends up defScale / 2 world units across. A 1-unit-wide sprite has
                // an extent of 0.5 and a scale of 39.2 / 2 = 19.6, so it is drawn 19.6 units wide.
                scale.x = defScale / (extents.x * 4f);
                scale.y = defScale / (extents.y * 4f);
                scale.z = defScale;
                MapIcon.Trans.localScale = scale;
                // A world rotation of (90, 0, 0) lays the sprite flat on the horizontal map plane.
                MapIcon.Trans.rotation = defRot;

                // baseScale is what Reposition multiplies by the big map's scale factor for
                // scaleable icons.
                MapIcon.baseScale = scale;
            }

            MapIcon.Icon.sprite = sprite;
            MiniMapIcon.Icon.sprite = sprite;
        }
        public void SetDefault()
        {
            MapIcon.SetDefault();
            MiniMapIcon.SetDefault();
        }

        public void SetPriority(int priority)
        {
            MapIcon.SetPriority(priority);
            MiniMapIcon.SetPriority(priority);
        }

        public void SetAnimations(bool isPulse = false)
        {
            if (isPulse)
            {
                _activeAnimation = true;
                // Pulsing only changes the minimap animation type to ShrinkEnlarge. Looping,
                // play-on-enable and the immediate play apply in every case, and the play call
                // reaches both icons.
                MiniMapIcon.AnimControl.TA = AnimationsInCanvas.TypeAnimation.ShrinkEnlarge;
            }
            MiniMapIcon.AnimControl.Loop = true;
            MiniMapIcon.AnimControl.PlayOnEnable = true;
            PlayAnim();
        }
        public void PlayAnim()
        {
            MapIcon.AnimControl.PlayAnim();
            MiniMapIcon.AnimControl.PlayAnim();
        }
        public void StopAnim()
        {
            MapIcon.AnimControl.StopAnim();
            MiniMapIcon.AnimControl.StopAnim();
        }
        public void FlashAnimationActive(float time, bool force)
        {
            // Sets the flag unless one is already active and force is false.
            if (_activeAnimation && !force) return;
            _activeAnimation = true;
        }
        public void FlashAnimationActive(bool force)
        {
            // Uses the 3-second default.
            FlashAnimationActive(DefaultTimeFlashAnim, force);
        }
    }
}
