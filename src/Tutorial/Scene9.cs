using UnityEngine;


namespace Tutorial
{
    public class Scene9 : AbstractCutscene
    {
        [SerializeField]
        private Transform m_PlayerPosition;
        [SerializeField]
        private Animator m_PlayerHands; // Смешиваются с обычным Humanoid-ом игрока

        [SerializeField]
        private OwlInCutScene m_OwlInCutScene;
        [SerializeField]
        private Transform m_HandsUp_FlyTarget; // Тут сова зависает для анимации взгляда игрока на сову
        [SerializeField]
        private Transform m_HandsUp_LookTarget;

        [SerializeField]
        private Transform m_OwlFlyOut_FlyAtMoon; // Тут сова скрывается с поля зрения камеры


        protected override void OnStart()
        {
            PlayerHelper.TeleportForCutscene(m_PlayerPosition);

            m_OwlInCutScene.CrossFadeToHold();
        }

        // Описано в event-ах анимации
        public void OnEnd_EndScene() { }

        /// <summary>
        /// Only the hands animation and the owl are checked; the flight and look targets are
        /// assumed to be set.
        /// </summary>
        public void OnEnd_HandsUp()
        {
            if(m_PlayerHands == null || m_OwlInCutScene == null)
            {
                return;
            }
            m_PlayerHands.gameObject.SetActive(true);
            m_PlayerHands.CrossFade("u_forOwl1_hand_up", 0);

            m_OwlInCutScene.Fly(m_HandsUp_FlyTarget);
            m_OwlInCutScene.SetLookTarget(m_HandsUp_LookTarget);
            // Set after Fly, so the time of 2 applies to the flight that has just started.
            m_OwlInCutScene.SetAnimTime(2);
        }

        public void OnEnd_OwlFly()
        {
            m_OwlInCutScene.FlyFast(m_HandsUp_FlyTarget);
            m_OwlInCutScene.CrossFadeToAnim("creature_owl_speak1");
            ShowDialog( StaticData.RUL ? "Ты справился!" : "Success!", 2.0f, "owl"); // ключ говорит лишь о том, что диалоговое окно рисуется на голове совы
        }

        public void OnEnd_Owl2Phrase()
        {
            m_OwlInCutScene.CrossFadeToAnim("creature_owl_speak2");
            ShowDialog( StaticData.RUL ? "Возвращайся к Деду за наградой" : "Return to the old man", 2.0f, "owl"); // ключ говорит лишь о том, что диалоговое окно рисуется на голове совы
        }

        public void OnEnd_OwlFlyOut()
        {
            m_OwlInCutScene.Fly(m_OwlFlyOut_FlyAtMoon);
            m_OwlInCutScene.SetAnimTime(20);
        }
    }
}
