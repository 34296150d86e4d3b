/*
 * Shows one health bar for a rescue target: Awake spawns the bar through the serialized spawner,
 * keeps its slider component and, when SpriteData.I exists, gives it the "Health" icon. SetHP then
 * passes values straight to that slider.
 */
using PrilaVan;
using UnityEngine;

namespace MissionUI
{
    public class RescueNPCUI : MonoBehaviour
    {
        [SerializeField]
        private SpawnerForWaypoint m_HPSpawner;
        private UIUniversalSliderBar m_HP;

        private void Awake()
        {
            m_HPSpawner.Spawn();
            m_HP = m_HPSpawner.Get().GetComponent<UIUniversalSliderBar>();

            if (SpriteData.I != null)
            {
                m_HP.SetIcon(SpriteData.I.BlackUIIcons.GetSpriteByName("Health"));
            }
        }

        public void SetHP(float value)
        {
            m_HP.SetValue(value);
        }

        public void DestroyThis()
        {
            Destroy(gameObject);
        }
    }
}
