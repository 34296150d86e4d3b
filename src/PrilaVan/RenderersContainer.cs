/*
 * Holds child renderers, inactive ones included, gathered on demand from the context menu.
 */
using UnityEngine;

namespace PrilaVan
{
    public class RenderersContainer : MonoBehaviour
    {
        public Renderer[] Renderers;

        [ContextMenu("Get All Renderers")]
        void GetRenderers() { Renderers = GetComponentsInChildren<Renderer>(true); }
    }
}
