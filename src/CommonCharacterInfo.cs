/// <summary>
/// Holds the shared input thresholds for idle, walk and run, and the animation blend speed for each
/// linear move type.
/// </summary>
public class CommonCharacterInfo
{
    public const int UpLayer = 1, DownLayer = 0;
    public const float IdleSqr = 0f, WalkSqr = 0.25f, RunSqr = 1f;

    public static readonly float[] Speed = new float[]
        {
            0f, 0.5f, 1f
        };


}
