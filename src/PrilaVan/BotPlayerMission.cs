using MasterAI;

namespace PrilaVan
{
    /// <summary>
    /// Bot mission whose character is always the player's target.
    /// </summary>
    public class BotPlayerMission : IBotMission
    {
        protected void Start()
        {
            // установка характера задачи
            SetCharacter(PlayerController.I.PlayerTarget);
            // вызов старта для IBotMission
            base.Start();
        }
    }
}
