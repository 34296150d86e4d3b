/*
 * Static helpers that reach cameras through the CameraSwitcher singleton. They pick the main,
 * cut-scene or currently active managed camera and return its Camera or Pivot. Blur requests go to
 * BlurEffect and shake requests go to FreeLookCam.I.
 */
using UnityEngine;

public static class CameraUtillity {
    public static void Blur(this Camera cam, bool state = true) {
        BlurEffect.EnableEffect(cam, state);
    }

    public static void MainShake(float duration, float power = 0.2f) {
        var main = FreeLook;
        if (main == null) return;
        // Does nothing if no FreeLookCam instance has set I.
        main.ShakeIt(duration, power);
    }

    private static FreeLookCam FreeLook {
        get { return FreeLookCam.I; }
    }

    public static void MainBlur(bool state = true) {        
        Camera cam = GetMainCamera();        
        // Unity's bool test on a Camera is false both for null and for a destroyed camera.
        if (cam) Blur(cam, state);
    }



    /// <summary>
    /// <param name="position"></param>
    /// <returns>Vector3.zero if MainCamera is null</returns>
    /// </summary>
    public static Vector3 MainWorldToScreenPoint(Vector3 position) {
        Camera c = GetMainCamera();
        return c == null ? Vector3.zero : c.WorldToScreenPoint(position);
    }

    public static ICameraManageable GetManageMainCamera()
    {        
            return MonoSingleton<CameraSwitcher>.I.GetCamera(CameraType.Main);
    }

    public static ICameraManageable GetManageCutSceneCamera()
    {
        return MonoSingleton<CameraSwitcher>.I.GetCamera(CameraType.CutScene);
    }

    public static Camera GetMainCamera()
    {
        // Only this getter checks CameraSwitcher.Can and falls back to Camera.main. The other
        // getters go straight through MonoSingleton<CameraSwitcher>.I.
        return MonoSingleton<CameraSwitcher>.Can ? GetManageMainCamera().Camera : Camera.main;
    }

    public static Camera GetCutSceneCamera()
    {
        return GetManageCutSceneCamera().Camera;
    }

    public static ICameraManageable GetManageActiveCamera()
    {
        return MonoSingleton<CameraSwitcher>.I.GetCurrentActiveCamera();
    }

    public static Camera GetActiveCamera()
    {        
        return GetManageActiveCamera().Camera;            
    }

    public static Transform GetPivotActiveCamera()
    {        
        return GetManageActiveCamera().Pivot;
    }
}
