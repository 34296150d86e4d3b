/*
 * Marks a GameObject for display on the maps and carries the data the map controller reads: cached
 * position, icon sprite, priority, visibility distance and display flags. Awake derives
 * isAlwaysVisible and the effective Priority, and Start caches the pose. The first Update after
 * each enable registers with MapObjectController, and OnDisable unregisters, so the next enable
 * registers again.
 */
using UnityEngine;

namespace GameMaps
{
    public class MappedObject : MonoBehaviour
    {
        public bool StaticPos = true;
        [System.NonSerialized] public Vector3 Pos;
        public bool StaticRot = true;
        [System.NonSerialized] public Quaternion Rot;
        [System.NonSerialized] public float CurDist;
        public PriorityMapIcon StaticPriority;
        public bool OverridePriority;
        public int Priority;
        public Sprite Sprite;
        public float MaxDist = 25f;
        [System.NonSerialized] public bool isAlwaysVisible;
        public bool isMapScaleable;
        public bool isPulsing;

        private bool isRegistered;
        private Transform tf;

        private void Awake()
        {
            tf = transform;
            // An infinite or negative MaxDist makes the icon skip the distance test. This is
            // worked out once here, so later MaxDist changes do not alter it.
            isAlwaysVisible = MaxDist == float.PositiveInfinity || MaxDist < 0f;

            if(OverridePriority == false)
            {
                // Without an override, the enum value of StaticPriority becomes the numeric
                // priority.
                Priority = (int)StaticPriority;
            }
        }
        private void Start()
        {
            Pos = tf.position;
            Rot = tf.rotation;
        }
        private void Update()
        {
            if (isRegistered == false)
            {
                isRegistered = true;
                // Sprite, Priority and the display flags are copied into the icons at this moment,
                // so values set before the first Update are the ones shown.
                MonoSingleton<MapObjectController>.I.Registry(this);
            }
            if (StaticPos == false)
            {
                Pos = tf.position;
            }
            if (StaticRot == false)
            {
                Rot = tf.rotation;
            }
        }
        private void OnDisable()
        {
            isRegistered = false;
            MapObjectController.StaticRemoveObject(this);
        }
    }
    
}
