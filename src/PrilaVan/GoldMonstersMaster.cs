/*
 * Base gold behaviour. RegisterGold recolors a monster with the controller's gold material and
 * colors and subscribes to its AfterDeath event. On that death the handler unsubscribes and adds
 * m_Reward, which is 50 unless a subclass changes it, to the player's money. Subclasses decide
 * only when gold may spawn.
 */
using UnityEngine;

namespace PrilaVan
{
    public abstract class GoldMonstersMaster : IGoldMonster
    {
        protected GoldMonstersController m_Gmc;

        public GoldMonstersMaster(GoldMonstersController gmc)
        {
            m_Gmc = gmc;
        }

        public abstract bool CanSpawnGold();

        public void RegisterGold(LifeControl life)
        {
            if (life != null)
                life.AfterDeath += OnDead;

            ChangeMaterial(life.gameObject);
        }

        public int GetGoldReward()
        {
            return m_Reward;
        }

        protected int m_Reward = 50;

        /// <summary>
        /// The handler unsubscribes before paying, so each registered life pays once.
        /// </summary>
        private void OnDead(object obj, DeathArgs args)
        {
            LifeControl life = obj as LifeControl;

            if (life == null)
                return;

            life.AfterDeath -= OnDead;
            GoldReward();
        }

        /// <summary>
        /// Nothing changes when there is no RenderersContainer or no color entry for the lifeform.
        /// Otherwise every renderer gets the gold material plus that lifeform's base and add
        /// colors.
        /// </summary>
        protected virtual void ChangeMaterial(GameObject go)
        {
            RenderersContainer rc = go.GetComponent<RenderersContainer>();

            if (rc == null)
                return;

            McLife lf = go.GetComponent<McLifeInfo>().lifeform;

            var colors = m_Gmc.GetColors(lf);

            if (colors == null)
                return;

            for (int i = rc.Renderers.Length - 1; i >= 0; i--)
            {
                rc.Renderers[i].material = m_Gmc.GoldMonsterMaterial;
                rc.Renderers[i].material.SetColor(GoldMonstersController.GoldColors.ColorHash, colors.Color);
                rc.Renderers[i].material.SetColor(GoldMonstersController.GoldColors.AddColorHash, colors.AddColor);
            }
        }

        protected virtual void GoldReward()
        {
            PlayerController.I.ControlCurrency.Money += m_Reward;
        }
    }
}
