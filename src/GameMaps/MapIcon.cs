/*
 * Wraps the world-space map icon: its GameObject, transform, SpriteRenderer and animation control,
 * which AnimationIcon drives through parenting, scaling, placement and sort order.
 */
using UnityEngine;

namespace GameMaps
{
    public class MapIcon : MonoBehaviour
    {
        [SerializeField] private GameObject GO;
        public Transform Trans;
        public SpriteRenderer Icon;
        public SpriteAnimations AnimControl;
        public bool isScaleable = true;
        public Vector3 baseScale = TransUtil.V3One;

        public void Destroy()
        {
            if(GO != null)Destroy(GO);
        }

        public void SetDefault()
        {
            Trans.localRotation = TransUtil.RotZero;
        }

        public void Init(Transform par)
        {
            Trans.SetParent(par);
            SetDefault();
        }

        public void Active(bool state)
        {
            GO.SetActive(state);
        }

        public void Resize(Vector3 scale)
        {
            Trans.localScale = scale;
        }
        public void SetPosition(Vector3 pos)
        {
            // Height is forced to 275 whatever the input, so every icon sits in one horizontal
            // plane and only x and z follow the tracked object.
            pos.y = 275f;
            Trans.position = pos;
        }
        public void SetPriority(int priority)
        {
            Icon.sortingOrder = priority;
        }
    }
}
