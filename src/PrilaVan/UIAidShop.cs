/*
 * Builds and updates the aid shop rows. Each AddElement clones the template under the layout
 * group, fills it and stores it by name hash. Releasing a row button with id 0 reports that hash
 * to the callback passed to InitActions, and releasing the close button calls the close callback.
 * SetActiveElement and SetClickableButton change a row's look and button state by hash and ignore
 * unknown hashes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    public class UIAidShop : IPanelElementUI
    {
        [SerializeField]
        private UIAidShopTutor m_Tutor = default;
        [SerializeField]
        private UIPointerDownUpElements m_CloseButton = default;
        [SerializeField]
        private Transform m_LayoutGroup = default;
        [SerializeField]
        private GameObject m_Template = default;
        [SerializeField]
        private Sprite m_ActiveButton = default;
        [SerializeField]
        private Sprite m_UnactiveButton = default;
        [SerializeField]
        private float m_TransparentUnactive = 0.5f;

        private Dictionary<int, AidShopElementContainer> m_Elements = new Dictionary<int, AidShopElementContainer>();
        private Action<int> OnClickElementButton;
        private Action OnClose;

        public void ShowTutor(Action onClick)
        {
            m_Tutor.ShowTutor(onClick);
        }

        public void AddElement(AidElementInfo parameters)
        {
            if(parameters == null)
            {
                return;
            }
            var go = Instantiate(m_Template);
            if(go == null)
            {
                return;
            }
            go.transform.SetParent(m_LayoutGroup, false);
            var comp = go.GetComponent<AidShopElementContainer>();

            comp.Icon.sprite = parameters.Icon;
            comp.Header.text = parameters.Header;
            comp.Description.text = parameters.Description;
            comp.ButtonText.text = parameters.Cost.ToString();
            comp.Active = true;

            int hash = parameters.NameHash;
            // The hash is copied into a local so each lambda reports its own row. Clicks before
            // InitActions are dropped by the null check.
            comp.Button.Callback += (id, state) =>
            {
                if(!state && id == 0 && OnClickElementButton != null)
                {
                    OnClickElementButton(hash);
                }
            };
            // Add throws on a duplicate hash, after the clone has already been parented.
            m_Elements.Add(hash, comp);
        }

        /// <summary>
        /// Each call adds another Close subscription to the close button.
        /// </summary>
        public void InitActions(Action<int> callback, Action close)
        {
            OnClickElementButton = callback;
            OnClose = close;
            m_CloseButton.Callback += Close;
        }

        /// <summary>
        /// Acts on release only, when state is false.
        /// </summary>
        private void Close(int id, bool state)
        {
            if(!state && OnClose != null)
                OnClose();
        }

        /// <summary>
        /// Inactive rows get icon, description and header alpha of m_TransparentUnactive (0.5 by
        /// default), show the lock and hide the price; active rows return to alpha 1.
        /// </summary>
        public void SetActiveElement(int hash, bool state)
        {
            if (m_Elements.TryGetValue(hash, out AidShopElementContainer container))
            {
                container.Active = state;
                container.Button.ActiveClickable(0, state);
                Color colortemp = container.Icon.color;
                colortemp.a = state? 1.0f : m_TransparentUnactive;
                container.Icon.color = colortemp;
                colortemp = container.Description.color;
                colortemp.a = state ? 1.0f : m_TransparentUnactive;
                container.Description.color = colortemp;
                colortemp = container.Header.color;
                colortemp.a = state ? 1.0f : m_TransparentUnactive;
                container.Header.color = colortemp;
                container.Lock.gameObject.SetActive(!state);
                container.ButtonText.gameObject.SetActive(state);
            }
        }

        /// <summary>
        /// Also sets the clickable flag, so when called after SetActiveElement it overrides that
        /// method's setting.
        /// </summary>
        public void SetClickableButton(int hash, bool state)
        {
            if (m_Elements.TryGetValue(hash, out AidShopElementContainer container))
            {
                container.Button.ActiveClickable(0, state);
                container.Button.SetTriggerSprite(0, state? m_ActiveButton : m_UnactiveButton);
            }
        }
    }
}
