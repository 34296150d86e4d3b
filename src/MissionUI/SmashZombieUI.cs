/*
 * Builds a mission HUD from three spawned widgets: a slider with the "Car" icon and two text bars
 * with the "Timer" and "Monsters" icons. Awake spawns each widget through its serialized spawner,
 * takes the widget component from the spawned object and blanks both texts. The setters only pass
 * values on, so they must not run before Awake.
 */
using PrilaVan;
using UnityEngine;

namespace MissionUI
{
    public class SmashZombieUI : MonoBehaviour
    {
        [SerializeField]
        private SpawnerForWaypoint m_HPCarSpawner;
        [SerializeField]
        private SpawnerForWaypoint m_TimerSpawner;
        [SerializeField]
        private SpawnerForWaypoint m_MonsterCountSpawner;

        private UIUniversalTextBar m_Timer;
        private UIUniversalTextBar m_MonsterCount;
        private UIUniversalSliderBar m_HPCar;

        private void Awake()
        {
            m_HPCarSpawner.Spawn();
            m_HPCar = m_HPCarSpawner.Get().GetComponent<UIUniversalSliderBar>();

            m_TimerSpawner.Spawn();
            m_Timer = m_TimerSpawner.Get().GetComponent<UIUniversalTextBar>();
            m_Timer.SetValue(string.Empty);

            m_MonsterCountSpawner.Spawn();
            m_MonsterCount = m_MonsterCountSpawner.Get().GetComponent<UIUniversalTextBar>();
            m_MonsterCount.SetValue(string.Empty);

            // Icons are optional: without SpriteData.I the widgets keep the sprites their prefabs
            // carry.
            if (SpriteData.I != null)
            {
                m_HPCar.SetIcon(SpriteData.I.BlackUIIcons.GetSpriteByName("Car"));
                m_Timer.SetIcon(SpriteData.I.BlackUIIcons.GetSpriteByName("Timer"));
                m_MonsterCount.SetIcon(SpriteData.I.BlackUIIcons.GetSpriteByName("Monsters"));
            }    
        }

        public void SetTime(string time)
        {
            // Only SetTime tolerates a call before Awake has assigned its widget; the other
            // setters use their widget directly.
            if (m_Timer != null)
            {
                m_Timer.SetValue(time);
            }
        }

        public void SetTimerBlinking(bool state)
        {
            m_Timer.SetBlinking(state);
        }

        public void SetMonsterCount(string count)
        {
            m_MonsterCount.SetValue(count);
        }

        public void SetCarHP(float hp)
        {
            m_HPCar.SetValue(hp);
        }

        public void DestroyThis()
        {
            Destroy(gameObject);
        }
    }
}
