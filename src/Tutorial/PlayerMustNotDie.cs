/*
 * Keeps the player's health from staying below a third of its maximum. Each frame, if health is
 * under Max / 3, it is set back to Max / 3.
 */
using UnityEngine;

namespace Tutorial
{
    public class PlayerMustNotDie : MonoBehaviour
    {
        private LifeControl m_Player;

        void Start()
        {
            m_Player = MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl;
        }

        void Update()
        {
            var hp = m_Player.HealthPoints;
            if ((float)hp < hp.Max / 3)
            {
                m_Player.SetHealth(hp.Max / 3, -1, -1);
            }
        }
    }
}
