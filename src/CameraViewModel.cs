/*
 * Renders one model on its own. The model is reparented under a fixed placement node, its
 * renderers are moved to a dedicated layer, and a child camera is framed around their combined
 * bounds. The camera draws into a RenderTexture that other code reads through the RenderTexture
 * property. Set and NewModeSet frame a model and switch the camera on. Active(false) and
 * NewModeActive(false) switch it off and, when TimerDiferredRelease is positive, free the texture
 * after that many unscaled seconds unless the view is reopened first. The texture methods swap or
 * free the camera target independently of framing.
 */
using System.Collections;
using UnityEngine;

public class CameraViewModel:MonoBehaviour
{
    const           int                         quadroSizeTexture           = 512;
    public static   CameraViewModel             I                           = null;
    /// <summary>
    /// True only while the singleton is set and its GameObject has not been destroyed; Unity's
    /// overloaded null comparison treats a destroyed object as null.
    /// </summary>
    public static   bool                        Can                         { get { return I != null && I.gameObject != null; } }

    Transform           CameraTF;
    Transform           CameraRoot;
    Transform           CameraPivot;
    Camera              Cam;
    Transform           PlaceModel;
    RotateObjectOnPlace RotateScript;
    Transform           targetTF;
    GameObject          targetGO;

    [Header("и будет автореализация RenderTexture")]
    [Header("Сделай положительное время")]
    public float TimerDiferredRelease = -1f;

    int modelLayer;


    /// <summary>
    /// A second instance removes only this component and leaves the first in I. The lookups assume
    /// a fixed hierarchy: the first child Camera (inactive ones included), its parent as pivot, the
    /// pivot's parent as root, a direct child named PlaceModel, and a child RotateObjectOnPlace.
    /// </summary>
    void Awake()
    {
        if ( I != null )
        {
            Destroy(this);
            return;
        }
        I = this;

        // Layer number given to every renderer of a framed model.
        modelLayer = 29;

        GameObject thisGO = this.gameObject;
        Transform  thisTF = this.transform;

        Cam = thisTF.GetComponentInChildren<Camera>(true);
        CameraTF = Cam.transform;
        CameraPivot = CameraTF.parent; ;
        CameraRoot = CameraPivot.parent;
        PlaceModel = thisTF.Find("PlaceModel");

        RotateScript = thisGO.GetComponentInChildren <RotateObjectOnPlace>(true);
        // Rotation stays off until Active(true).
        RotateScript.enabled = false;
    }

    /// <summary>
    /// Frames with SetCamera, the orthographic variant; a null model is ignored and the current
    /// target is kept.
    /// </summary>
    public void Set(GameObject model)
    {
        if(model == null)
            return;

        targetGO = model;
        targetTF = model.transform;

        // Inactive models are switched on first, because the renderer search in the framing
        // methods skips inactive objects.
        if(targetGO.activeSelf == false)
            targetGO.SetActive(true);

        SetCamera();
        Active(true);
    }

    /// <summary>
    /// Same flow as Set, but with the fixed model rotation of NewModeSetCamera and without enabling
    /// RotateScript.
    /// </summary>
    public void NewModeSet(GameObject model)
    {
        if (model == null)
            return;

        targetGO = model;
        targetTF = model.transform;

        if (targetGO.activeSelf == false)
            targetGO.SetActive(true);

        NewModeSetCamera();
        NewModeActive(true);
    }

    /// <summary>
    /// Handle of the pending DeferredRelease; any later Active or NewModeActive call stops it.
    /// </summary>
    Coroutine deferred;

    public void SetRenderTexture(int w, int h, int d,
                                 RenderTextureFormat format, RenderTextureReadWrite render,
                                 bool releasePrev = true)
    {
        if(w > 0 && h <= 0)
        {
            
        }
        // Release frees the old texture's GPU memory; the RenderTexture object itself is not
        // destroyed.
        if(releasePrev)
            ReleaseTexture();

        Cam.targetTexture = new RenderTexture(w,h,d,format,render);
    }

    public void SetDefaultTexture(bool releasePrev = true)
    {
        // 512 by 512 with a 24-bit depth buffer and ARGB32 colour.
        SetRenderTexture(quadroSizeTexture, quadroSizeTexture, 24,
            RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default,
            releasePrev);
    }

    public void SetRenderTexture(RenderTexture newRT, bool releasePrev = true)
    {
        if(releasePrev)
            ReleaseTexture();

        Cam.targetTexture = newRT;
    }

    /// <summary>
    /// A null target makes the camera render to the screen again.
    /// </summary>
    public void RemoveRenderTexture(bool releasePrev = true)
    {
        SetRenderTexture(null,releasePrev);
    }

    public void ReleaseTexture()
    {
        RenderTexture rt = Cam.targetTexture;
        if (rt != null)
            rt.Release();
    }

    public RenderTexture RenderTexture { get { return Cam.targetTexture; } }

    /// <summary>
    /// Stopping the pending release first means a view reopened within TimerDiferredRelease seconds
    /// keeps its texture. Turning off clears the target references but leaves the model parented
    /// under PlaceModel.
    /// </summary>
    public void Active(bool state)
    {
        RotateScript.enabled = state;
        Cam.enabled          = state;
        if(deferred != null)
            StopCoroutine(deferred);
        if (!state)
        {
            targetTF = null;
            targetGO = null;
            if(TimerDiferredRelease > 0)
                deferred = StartCoroutine(DeferredRelease());
        }
    }

    /// <summary>
    /// Unlike Active, this never touches RotateScript, so the rotation keeps whatever state it
    /// already had.
    /// </summary>
    public void NewModeActive(bool state)
    {
        Cam.enabled = state;
        if (deferred != null)
            StopCoroutine(deferred);
        if (!state)
        {
            targetTF = null;
            targetGO = null;
            if (TimerDiferredRelease > 0)
                deferred = StartCoroutine(DeferredRelease());
        }
    }

    /// <summary>
    /// Counts down with unscaled time, so the release still happens while Time.timeScale is zero.
    /// Example: a timer of 2 at 60 fps ends after about 120 frames.
    /// </summary>
    IEnumerator DeferredRelease()
    {
        float timer = TimerDiferredRelease;

        while(timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            yield return null;
        }
        ReleaseTexture();
    }

    /// <summary>
    /// Perspective framing: the camera is pulled back until the largest extent fits the vertical
    /// field of view, plus half the average extent. Example: size (2,1,1) and fieldOfView 60 give
    /// max 2, distance 1 / tan 30° ≈ 1.73 and average 1.33, so local z ≈ -(1.73 + 0.67) = -2.40.
    /// </summary>
    void SetCamera2()
    {
        targetTF.SetParent(PlaceModel, true);
        targetTF.localPosition = TransUtil.V3Zero;
        targetTF.localRotation = TransUtil.RotZero;

        // Only renderers on active objects count, and plain Renderers are the fallback when there
        // is no MeshRenderer. At least one must be found, because renderers[0] is read
        // unconditionally.
        Renderer[] renderers = targetGO.GetComponentsInChildren<MeshRenderer>(false);
        if (renderers == null || renderers.Length == 0)
            renderers = targetGO.GetComponentsInChildren<Renderer>(false);

        Bounds resBounds = renderers[0].bounds;
        renderers[0].gameObject.layer = modelLayer;
        Bounds tempBounds;
        // The pivot is the mean of the renderer centres, not the centre of the combined box:
        // centres (0,0,0) and (2,0,0) give (1,0,0) whatever the renderer sizes.
        Vector3 pibot = resBounds.center;
        for (int i = 1; i < renderers.Length; i++)
        {
            renderers[i].gameObject.layer = modelLayer;
            tempBounds = renderers[i].bounds;
            resBounds.Encapsulate(tempBounds);
            pibot += tempBounds.center;
        }
        pibot /= (float)renderers.Length;

        Vector3 size = resBounds.size;
        // Largest of the three axes of the combined bounds.
        float max = size.x > size.y ? size.x > size.z ? size.x : size.z : size.y > size.z ? size.y : size.z;

        float averageSize = (size.z + size.y + size.x) / 3f;

        float distance = (max * 0.5f) / Mathf.Tan(Cam.fieldOfView * 0.5f * Mathf.Deg2Rad);

        Vector3 offset;
        offset.x = offset.y = 0;
        offset.z = -(distance + averageSize * 0.5f);

        CameraTF.localPosition = offset;
        CameraRoot.position = pibot;
    }

    void SetCamera()
    {
        targetTF.SetParent(PlaceModel, true);
        targetTF.localPosition = TransUtil.V3Zero;
        targetTF.localRotation = TransUtil.RotZero;

        Renderer[] renderers = targetGO.GetComponentsInChildren<MeshRenderer>(false);
        if (renderers == null || renderers.Length == 0)
            renderers = targetGO.GetComponentsInChildren<Renderer>(false);

        Bounds resBounds = renderers[0].bounds;
        renderers[0].gameObject.layer = modelLayer;
        Bounds tempBounds;
        Vector3 pibot = resBounds.center;
        for (int i = 1; i < renderers.Length; i++)
        {
            renderers[i].gameObject.layer = modelLayer;
            tempBounds = renderers[i].bounds;
            resBounds.Encapsulate(tempBounds);
            pibot += tempBounds.center;
        }

        pibot /= (float)renderers.Length;
        CameraRoot.position = pibot;

        Vector3 size = resBounds.size;
        float max = size.x > size.y ? size.x > size.z ? size.x : size.z : size.y > size.z ? size.y : size.z;
        Vector3 offset;
        offset.x = offset.y = 0;
        // The camera sits twice the largest extent behind the root on its local z. An orthographic
        // half-height of half that extent fits the model vertically. Example: size (1,3,2) gives
        // max 3, z = -6 and orthographicSize 1.5.
        offset.z = -max * 2f;

        CameraTF.localPosition = offset;
        Cam.orthographicSize = max * 0.5f;
    }

    void NewModeSetCamera()
    {
        targetTF.SetParent(PlaceModel, true);
        targetTF.localPosition = TransUtil.V3Zero;
        // Fixed pose for this mode, instead of the identity rotation used by the other framings.
        targetTF.localRotation = Quaternion.Euler(3.5f,-115.2f,5.2f);

        Renderer[] renderers = targetGO.GetComponentsInChildren<MeshRenderer>(false);
        if (renderers == null || renderers.Length == 0)
            renderers = targetGO.GetComponentsInChildren<Renderer>(false);

        Bounds resBounds = renderers[0].bounds;
        renderers[0].gameObject.layer = modelLayer;
        Bounds tempBounds;
        Vector3 pibot = resBounds.center;
        for (int i = 1; i < renderers.Length; i++)
        {
            renderers[i].gameObject.layer = modelLayer;
            tempBounds = renderers[i].bounds;
            resBounds.Encapsulate(tempBounds);
            pibot += tempBounds.center;
        }

        pibot /= (float)renderers.Length;
        CameraRoot.position = pibot;

        Vector3 size = resBounds.size;
        float max = size.x > size.y ? size.x > size.z ? size.x : size.z : size.y > size.z ? size.y : size.z;
        Vector3 offset;
        offset.x = offset.y = 0;
        offset.z = -max * 2f;

        CameraTF.localPosition = offset;
        // Half-height is 0.9 of the largest extent, a wider margin than SetCamera's 0.5: max 3
        // gives 2.7.
        Cam.orthographicSize = max * 0.9f;
    }
}
