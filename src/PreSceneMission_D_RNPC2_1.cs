/// <summary>
/// Cutscene derived from AbstractCutscene; its public EndCutScene performs no work.
/// </summary>
public class PreSceneMission_D_RNPC2_1 : AbstractCutscene
{
    public void EndCutScene()
    {
       
    }
}
