// Stand-in for the analytics service's scene-load helper SceneLoadAnalytics (outside code); not the real analytics SDK.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneLoadAnalytics
{
    /// <summary>
    /// Loads the scene through SceneManager and reports the load to analytics.
    /// </summary>
    public static AsyncOperation SceneLoadAsync(int sceneBuildIndex)
    {
        UserAnalytics.PushMessageSent("<SceneLoad " + sceneBuildIndex + ">");
        return SceneManager.LoadSceneAsync(sceneBuildIndex);
    }
}
