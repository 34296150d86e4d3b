/*
 * Leads the player through buying a weapon and ammo. Released tutorial button ids 0 to 4 each
 * advance one step: choose the category, pick the first weapon, buy it, buy ammo repeatedly, then
 * exit. Each step swaps the visible hint and forwards the click to the shop UI. InnerStartTutorial
 * sets SaveDataController.Stop, and EndTutorial clears it by disabling the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
    public class WeaponShopTutorial : MonoBehaviour
    {
        [SerializeField]
        private UIPointerDownUpElements m_TutorialButtons;
        [SerializeField]
        private UIShopAndHouse m_UIShopAndHouse;

        [SerializeField]
        private GameObject m_Category;
        [SerializeField]
        private GameObject m_SelectWeapon;
        [SerializeField]
        private GameObject m_BuyWeapon;
        [SerializeField]
        private GameObject m_BuyAmmo;
        [SerializeField]
        private GameObject m_Exit;

        [SerializeField]
        private UnityEngine.UI.Text m_AmmoCount;

        private Coroutine m_Cor;

        [SerializeField]
        private bool m_UseExitTutor = true;
        [SerializeField]
        private int m_AmmoClickCount = 5;

        /// <summary>
        /// Order matters: SetActive(true) triggers OnEnable, which hides every hint, so the
        /// category hint must be shown after it.
        /// </summary>
        public void InnerStartTutorial()
        {
            gameObject.SetActive(true);
            m_Category.SetActive(true);
            SaveDataController.Stop = true;
        }

        void OnEnable()
        {
            // Subscribed on enable and removed on disable, so OnClick is attached once per active
            // period.
            m_TutorialButtons.Callback += OnClick;

            m_Category.SetActive(false);
            m_SelectWeapon.SetActive(false);
            m_BuyWeapon.SetActive(false);
            m_BuyAmmo.SetActive(false);
            m_Exit.SetActive(false);
        }


        void OnDisable()
        {
            m_TutorialButtons.Callback -= OnClick;

            m_Category.SetActive(false);
            m_SelectWeapon.SetActive(false);
            m_BuyWeapon.SetActive(false);
            m_BuyAmmo.SetActive(false);

            // Restores the text color, which a stopped AmmoBlink may leave partway to orange.
            m_AmmoCount.color = Color.white;

            StopAllCoroutines();
        }

        private void OnClick(int id, bool state)
        {
            if (state)
                return;

            // Id 0 is the category, 1 the weapon, 2 buying the weapon, 3 buying ammo and 4 the
            // exit.
            if (id == 0)
            {
                m_Category.SetActive(false);
                m_SelectWeapon.SetActive(true);
                m_UIShopAndHouse.ForTutorialClickOnType(1); // нажали на карабин
            }
            else if (id == 1)
            {
                m_SelectWeapon.SetActive(false);
                m_BuyWeapon.SetActive(true);
                m_UIShopAndHouse.ForTutorialClickOnWeapon(0); // первый карабин в магазине - "As Semi"

            }
            else if (id == 2)
            {
                m_BuyWeapon.SetActive(false);
                m_BuyAmmo.SetActive(true);
                var M = m_UIShopAndHouse.ForTutorialClickOnBuyWeapon();
                m_AmmoCount.text = M.GetCount();
            }
            else if (id == 3)
            {
                var M = m_UIShopAndHouse.ForTutorialClickOnBuyAmmo();
                m_AmmoCount.text = M.GetCount();

                // The previous blink is stopped, so only one coroutine writes the text color at a
                // time.
                if(m_Cor != null)
                {
                    StopCoroutine(m_Cor);
                }
                m_Cor = StartCoroutine(AmmoBlink());

                // The count only goes down, so with the default of 5 the fifth ammo purchase ends
                // this step. The exit hint follows only when m_UseExitTutor is set.
                if(--m_AmmoClickCount <= 0)
                {
                    m_BuyAmmo.SetActive(false);
                    if (m_UseExitTutor)
                    {
                        m_Exit.SetActive(true);
                    }
                    else
                    {
                        EndTutorial();
                    }
                }  
            }
            else if (id == 4)
            {
                m_Exit.SetActive(false);
                m_UIShopAndHouse.Active(false);

                EndTutorial();
            }
        }

        /// <summary>
        /// Disabling runs OnDisable, which unsubscribes OnClick and hides the hints. Lifting Stop
        /// then ends the save block set by InnerStartTutorial.
        /// </summary>
        private void EndTutorial()
        {
            gameObject.SetActive(false);
            SaveDataController.Stop = false;
        }

        private IEnumerator AmmoBlink()
        {
            // Blends to orange and back over about 0.4 unscaled seconds: at speed 5, each half
            // takes 0.2. The loop ends once timer returns to 0 or below.
            Color clr1 = m_AmmoCount.color;
            Color clr2 = new Color(1, 0.5f, 0f);

            float timer = 0;
            float speed = 5;
            float sign = 1;

            do
            {
                timer += TimeManager.UnscaledDeltaTime * speed * sign;
                if (timer >= 1)
                {
                    timer = 1;
                    sign = -1;
                }

                m_AmmoCount.color = Color.Lerp(clr1, clr2, timer);
                yield return null;
            }
            while (timer > 0);
        }
    }
}
