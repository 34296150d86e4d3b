/*
 * Holds the UI references of one shop row. UIAidShop and UIAidShopTutor fill them, and Active is
 * set from code rather than the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    [System.Serializable]
    public class AidShopElementContainer : MonoBehaviour
    {
        [HideInInspector]
        public bool Active;
        public Image Icon;
        public Image Background;
        public Image Lock;
        public Text Header;
        public Text Description;
        public Text ButtonText;
        public UIPointerDownUpElements Button;
    }
}
