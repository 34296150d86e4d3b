/*
 * Blurs the camera image by shrinking it, running it through BlurMaterial a set number of times,
 * and copying the result back to full size. OnRenderImage does the per-frame work. The two static
 * helpers add, enable, disable or remove the component on a given camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlurEffect : MonoBehaviour {

	public Material BlurMaterial;

	[Range(0,10)]
	public int Iterations;

	[Range(0,4)]
	public int DownRes;

	void OnRenderImage(RenderTexture src, RenderTexture dst)
	{
        // Each right shift halves the size: with DownRes 3, a 1920x1080 source becomes 240x135, so
        // every blur pass runs on 1/64 of the pixels.
        int width = src.width >> DownRes;
        int height = src.height >> DownRes;
        RenderTexture temp = RenderTexture.GetTemporary(width, height);
        Graphics.Blit(src, temp);
        // Ping-pong loop: each pass blurs into a fresh temporary and releases the previous one, so
        // only one temporary is held between passes. With Iterations 0 the image is only
        // downscaled and upscaled.
        for (int i = 0; i < Iterations; i++)
        {
            RenderTexture newTemp = RenderTexture.GetTemporary(width, height);
            Graphics.Blit(temp, newTemp, BlurMaterial);
            RenderTexture.ReleaseTemporary(temp);
            temp = newTemp;
        }
        Graphics.Blit(temp, dst);
        // The last temporary is released after the final copy to dst, which balances the
        // GetTemporary calls.
        RenderTexture.ReleaseTemporary(temp);
    }

	public static void RemoveEffect(Camera cam)
	{
        BlurEffect e = cam.GetComponent<BlurEffect>();
        if (e != null)
            Destroy(e);
    }

    public static void EnableEffect(Camera cam, bool state)
	{
        if (cam == null)
            return;

        BlurEffect e = cam.GetComponent<BlurEffect>();
        if (e == null)
        {
            // A component added here starts at DownRes 3, an eighth of the resolution on each
            // axis.
            e = cam.gameObject.AddComponent<BlurEffect>();
            e.DownRes = 3;
        }
        e.enabled = state;
    }
}
