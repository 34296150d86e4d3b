/*
 * Places one UI icon on the minimap from a world-space offset to the player. SetPosition maps the
 * offset's x and z to screen x and y and scales them by the shared realToMinimapCoeff. It then
 * rotates the bearing by the camera's yaw. When the point lies outside an 80-unit square around
 * the centre, it is moved onto that square's edge along the same bearing. InitBorder, run from
 * Init, precomputes the square and the angles to its corners that choose the edge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameMaps
{
    public class MiniMapIcon : MonoBehaviour
    {
        [SerializeField] private GameObject GO;
        [SerializeField] private RectTransform Trans;
        public Image Icon;
        public AnimationsInCanvas AnimControl;
        /// <summary>
        /// Minimap units per world unit. It is static and shared by all icons, and
        /// MapObjectController overwrites it every LateUpdate.
        /// </summary>
        public static float realToMinimapCoeff = 2.5f;
        private const float border = 80;
        private const float rayLength = 1000f;
        private float m_AngleToCornerUL;
        private float m_AngleToCornerUR;
        private float m_AngleToCornerDL;
        private float m_AngleToCornerDR;
        private Rect m_MapRect;
        public void Transparency(float alpha)
        {
            Color color = Icon.color;
            color.a = alpha;
            Icon.color = color;
        }

        public void Active(bool state)
        {
            GO.SetActive(state);
        }

        public void SetDefault()
        {
            Trans.localRotation = TransUtil.RotZero;
            Trans.localScale = TransUtil.V3One;
        }

        public bool ActiveSelf => GO.activeSelf;

        public void Init(Transform parent)
        {
            Trans.SetParent(parent);
            SetDefault();
            InitBorder();
        }

        private void InitBorder()
        {
            // A square of ±80 around the parent's origin, which is where a zero offset from the
            // player lands.
            m_MapRect.xMin = -border;
            m_MapRect.xMax = border;
            m_MapRect.yMin = -border;
            m_MapRect.yMax = border;
            // Corner bearings in radians are UR = π/4, UL = 3π/4, DL = -3π/4 and DR = -π/4,
            // matching the -π..π range that the angle is normalized to.
            m_AngleToCornerUL = Mathf.Atan2(m_MapRect.yMax, m_MapRect.xMin);
            m_AngleToCornerUR = Mathf.Atan2(m_MapRect.yMax, m_MapRect.xMax);
            m_AngleToCornerDL = Mathf.Atan2(m_MapRect.yMin, m_MapRect.xMin);
            m_AngleToCornerDR = Mathf.Atan2(m_MapRect.yMin, m_MapRect.xMax);
        }

        public void SetPosition(Vector3 dir)
        {
            // World z becomes screen y, and the height difference is dropped.
            dir.y = dir.z;
            dir.z = 0f;
            dir *= realToMinimapCoeff;

            float lengthdir = dir.magnitude;
            // A zero-length offset gets angle 0; it lies inside the square and stays at the
            // centre.
            float angle = lengthdir < 1e-05f ? 0f : Mathf.Atan2(dir.y, dir.x);
            angle += Mathf.Deg2Rad * FreeLookCam.I.camTrans.eulerAngles.y;

            // The round trip through degrees keeps the angle in -π..π so it can be compared with
            // the corner bearings.
            angle = UnityfyAngle(angle * Mathf.Rad2Deg) * Mathf.Deg2Rad;
            
            dir.x = lengthdir * Mathf.Cos(angle);
            dir.y = lengthdir * Mathf.Sin(angle);
            
            // The edge is chosen by bearing: [-π/4, π/4] right, (π/4, 3π/4] top, [-3π/4, -π/4)
            // bottom, anything else left. For example, a scaled offset of (160, 40) has a bearing
            // of about 14° and picks the right edge, where a ray at that bearing meets x = 80 at y
            // = 20.
            if (!m_MapRect.Contains(dir))
            {
                if (angle <= m_AngleToCornerUR && angle >= m_AngleToCornerDR)
                {
                    // A ray of rayLength from the centre along the bearing is intersected with the
                    // chosen edge segment by MathUtils.LineIntersection2D.
                    dir = (Vector3)MathUtils.LineIntersection2D
                    (
                        new Vector2(m_MapRect.xMax, m_MapRect.yMin),
                        new Vector2(m_MapRect.xMax, m_MapRect.yMax),
                        TransUtil.V2Zero,
                        new Vector2(rayLength * Mathf.Cos(angle), rayLength * Mathf.Sin(angle))
                    );
                }
                else if (angle <= m_AngleToCornerUL && angle > m_AngleToCornerUR)
                {
                    dir = (Vector3)MathUtils.LineIntersection2D
                    (
                        new Vector2(m_MapRect.xMin, m_MapRect.yMax),
                        new Vector2(m_MapRect.xMax, m_MapRect.yMax),
                        TransUtil.V2Zero,
                        new Vector2(rayLength * Mathf.Cos(angle), rayLength * Mathf.Sin(angle))
                    );
                }
                else if(angle >= m_AngleToCornerDL && angle < m_AngleToCornerDR)
                {
                    dir = (Vector3)MathUtils.LineIntersection2D
                    (
                        new Vector2(m_MapRect.xMin, m_MapRect.yMin),
                        new Vector2(m_MapRect.xMax, m_MapRect.yMin),
                        TransUtil.V2Zero,
                        new Vector2(rayLength * Mathf.Cos(angle), rayLength * Mathf.Sin(angle))
                    );
                }
                else
                {
                    dir = (Vector3)MathUtils.LineIntersection2D
                    (
                        new Vector2(m_MapRect.xMin, m_MapRect.yMin),
                        new Vector2(m_MapRect.xMin, m_MapRect.yMax),
                        TransUtil.V2Zero,
                        new Vector2(rayLength * Mathf.Cos(angle), rayLength * Mathf.Sin(angle))
                    );
                }
            }

            Trans.localPosition = dir;
        }
        private float UnityfyAngle(float deg)
        {
            // For example, 400 becomes 40, 270 becomes -90 and -200 becomes 160. The remainder
            // keeps its sign, so -370 first becomes -10.
            if(Mathf.Abs(deg) > 360f)
            {
                deg %= 360f;
            }

            if (deg > 180f)
            {
                deg -= 360f;
            }
            else if (deg < -180f)
            {
                deg += 360f;
            }

            return deg;
        }
        public void SetPriority(int priority)
        {
            Trans.SetSiblingIndex(priority);
        }
    }
}
