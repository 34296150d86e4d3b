/*
 * Editor helper whose SaveTexture menu command reads the whole 8192x8192 render texture rt into a
 * CPU texture and writes it as PNG to Screen1.png in the working directory.
 */
using UnityEngine;

public class tempsave : MonoBehaviour
{

    public RenderTexture rt;

    public Camera cam;

    void Start ()
    {		
	}
	
	void Update ()
    {
		
	}

    [ContextMenu("SaveTexture")]
    public void SaveTexture()
    {
        Texture2D texture = new Texture2D(8192, 8192);

        // ReadPixels reads from RenderTexture.active, so rt has to be made active first.
        RenderTexture.active = rt;

        // Read screen contents into the texture
        texture.ReadPixels(new Rect(0, 0, 8192, 8192), 0, 0);
        texture.Apply();

        // Encode texture into PNG
        byte[] bytes = texture.EncodeToPNG();
        System.IO.File.WriteAllBytes("Screen1.png", bytes);

    }
}
