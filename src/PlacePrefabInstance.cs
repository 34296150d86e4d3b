/// <summary>
/// When a PrefabInstance creates its prefab.
/// </summary>
public enum PlacePrefabInstance
{
    Awake,
    OnEnable,
    Start,
    StartDeferredOneFrame
}
