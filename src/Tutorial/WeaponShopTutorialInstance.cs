/*
 * Scene singleton that other code uses to start the weapon shop tutorial on its serialized
 * WeaponShopTutorial.
 */
using UnityEngine;

namespace Tutorial
{
    public class WeaponShopTutorialInstance : MonoSingleton<WeaponShopTutorialInstance>
    {
        [SerializeField]
        private WeaponShopTutorial m_UI;

        public void StartTutorial()
        {
            m_UI.InnerStartTutorial();
        }
    }
}
