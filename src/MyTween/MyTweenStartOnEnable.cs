using UnityEngine;

namespace MyTween
{
    /// <summary>
    /// Use MyTween effect when enabled
    /// </summary>
    public class MyTweenStartOnEnable : MonoBehaviour
    {
        /// <summary>
        /// All tweens attached to a GameObject
        /// </summary>
        private IMyTween[] tweens;

        /// <summary>
        /// On awake, get all tweens attached to a GameObject
        /// </summary>
        void Awake()
        {
            // Only IMyTween components on this same GameObject are found, not on its children;
            // tweens added after Awake are missed.
            tweens = GetComponents<IMyTween>();
        }

        /// <summary>
        /// Play each tween attached to a GameObject when the GameObject is enabled
        /// </summary>
        void OnEnable()
        {
            //For each tween attached to a GameObject
            for (int i = 0; i < tweens.Length; i++)
            {
                //Play forward each tween
                tweens[i].PlayForwrd(null);
            }
        }
    }
}
