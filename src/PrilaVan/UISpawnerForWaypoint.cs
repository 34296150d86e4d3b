/*
 * Spawns a UI prefab either through the base spawner or as a sibling of this waypoint. A sibling
 * copies the waypoint's anchors, size and anchored position, so the prefab takes the waypoint's
 * rectangle.
 */
using UnityEngine;

namespace PrilaVan
{
    public class UISpawnerForWaypoint : SpawnerForWaypoint
    {
        [SerializeField]
        private bool m_SetParent;

        protected override void InnerSpawn()
        {
            if (m_SetParent)
            {
                base.InnerSpawn();
            }
            else
            {
                var _tf1 = GetComponent<RectTransform>();

                go = Instantiate(m_Prefab, transform.parent, false);

                var _tf2 = go.GetComponent<RectTransform>();
                _tf2.anchorMin = _tf1.anchorMin;
                _tf2.anchorMax = _tf1.anchorMax;
                _tf2.sizeDelta = _tf1.sizeDelta;
                _tf2.anchoredPosition = _tf1.anchoredPosition;
            }
        }

        private void OnDestroy()
        {
            if (!m_SetParent)
            {
                // A sibling instance is not a child of this object, so it is destroyed here
                // together with it.
                Destroy(go);
            }
        }
    }
}
