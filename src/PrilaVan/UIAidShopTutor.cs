/*
 * Shows a tutorial copy of the aid shop: the first shop element plus three empty placeholders in
 * the layout group. Clicking the item's button hides the panel, destroys every child of the layout
 * group and invokes the callback given to ShowTutor.
 */
using System;
using UnityEngine;

namespace PrilaVan
{
    public class UIAidShopTutor : MonoBehaviour
    {
        [SerializeField]
        private Transform m_LayoutGroup;
        [SerializeField]
        private GameObject m_Template;

        private Action<int> OnClickElementButton;
        private Action OnClickInTutor;

        [ContextMenu("TEST")]
        public void ShowTutor(Action click)
        {
            // GetElement(0) takes index 0 of the controller's element array, in the current
            // language.
            AddElement(MonoSingleton<AidShopController>.I.GetElement(0));
            for (int i = 0; i < 3; i++)
            {
                // Null entries add empty RectTransform objects with no button, which only fill
                // layout slots.
                AddElement(null);
            }
            OnClickElementButton = new Action<int>(OnClick);
            OnClickInTutor = click;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The element hash passed in is ignored; any item click ends the tutorial.
        /// </summary>
        private void OnClick(int id)
        {
            gameObject.SetActive(false);
            for (int i = m_LayoutGroup.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(m_LayoutGroup.transform.GetChild(i).gameObject);
            }
            OnClickInTutor();
        }

        private void AddElement(AidElementInfo parameters)
        {
            if (parameters != null)
            {
                var go = Instantiate(m_Template);
                if (go == null)
                {
                    return;
                }
                go.transform.SetParent(m_LayoutGroup, false);
                // Instantiate copies the template's active state, so the clone is activated
                // explicitly.
                go.SetActive(true);
                var comp = go.GetComponent<AidShopElementContainer>();

                comp.Icon.sprite = parameters.Icon;
                comp.Header.text = parameters.Header;
                comp.Description.text = parameters.Description;
                comp.ButtonText.text = parameters.Cost.ToString();
                comp.Active = true;

                int hash = parameters.NameHash;
                comp.Button.Callback += (id, state) =>
                {
                    if (!state && id == 0 && OnClickElementButton != null)
                    {
                        OnClickElementButton(hash);
                    }
                };
            }
            else
            {
                var go = new GameObject();
                go.AddComponent<RectTransform>();
                go.transform.SetParent(m_LayoutGroup, false);
            }
        }
    }
}
