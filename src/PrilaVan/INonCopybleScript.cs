namespace PrilaVan
{
    /// <summary>
    /// Marks a script that CopyScriptsToPrefab leaves on the spawner instead of moving it onto
    /// the spawned object.
    /// </summary>
    public interface INonCopybleScript
    {
    }
}
