/*
 * Raises the render queue of this object's renderer material by AddQueue, or of its Projector
 * material when there is no Renderer, and resets the renderer material on disable.
 */
using UnityEngine;

public class ExplosionsShaderQueue : MonoBehaviour {

    public int AddQueue = 1;

    Renderer rend;

    void Start()
    {
        rend = GetComponent<Renderer>();
        if (rend != null)
        {
            // This changes sharedMaterial, so every renderer using that material moves in the
            // queue.
            rend.sharedMaterial.renderQueue += AddQueue;
        }
        else
        {
            // The Projector branch runs on a 0.1 second delay via Invoke by method name.
            Invoke("SetProjectorQueue", 0.1f);
        }
    }

    void SetProjectorQueue()
    {
        GetComponent<Projector>().material.renderQueue += AddQueue;
    }

    void OnDisable()
    {
        if(rend != null)
        rend.sharedMaterial.renderQueue = -1;
    }

}
