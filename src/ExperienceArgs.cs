/// <summary>
/// Experience gained toward the next level; ExpToLevel -1 means no next level.
/// </summary>
public class ExperienceArgs
{
    public float CurExp;
    public float ExpToLevel;
}
