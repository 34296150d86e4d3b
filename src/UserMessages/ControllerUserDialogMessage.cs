/*
 * Builds two fixed dialog parameter sets, one for player death and one for mission failure, in the
 * language chosen by StaticData.RUL. It shows them through ManagerUserMessages with the caller's
 * accept and cancel actions. Each call reuses the same parameter object and refreshes, from
 * AdGenerator, whether the accept button is usable before showing.
 */
using System;
using UnityEngine;

namespace UserMessages
{
    public class ControllerUserDialogMessage: MonoBehaviour
    {
        /// <summary>
        /// The last Awake wins; there is no duplicate check.
        /// </summary>
        public static ControllerUserDialogMessage I;
        private UserDialogMessageParams deathParams;
        private UserDialogMessageParams missionFailParams;

        private void Awake()
        {
            I = this;
        }

        private void Start()
        {
            InitKostili();
        }

        private void InitKostili()
        {
            // The acceptSprite is taken from SpriteData when Start runs, and mainSprite is left
            // null, so the main text goes to the panel's text-only slot.
            deathParams = new UserDialogMessageParams
            {
                UIParams = new UserMessageUIParams
                {
                    main = StaticData.RUL ? "Ты погиб.\n Продолжить?" : "You died.\n Continue?",
                    cancel = StaticData.RUL ? "Рестарт" : "Restart",
                    accept = StaticData.RUL ? "Бесплатно" : "Free",
                    mainSprite = null,
                    acceptSprite = SpriteData.I.AdVideoWatch
                }
            };

            missionFailParams = new UserDialogMessageParams
            {
                UIParams = new UserMessageUIParams
                {
                    main = StaticData.RUL ? "Миссия провалена.\n Продолжить с контрольной точки?" : "Mission failed.\n Continue from last checkpoint?",
                    cancel = StaticData.RUL ? "Сначала" : "Try again",
                    accept = StaticData.RUL ? "C контрольной точки" : "From last checkpoint",
                    mainSprite = null,
                    acceptSprite = SpriteData.I.AdVideoWatch
                }
            };
        }

        private void Show(DefaultUserMessageParams prmts)
        {
            // Closes every open panel first. Each one that was active runs its pending OnCancel
            // before the new message is shown.
            ManagerUserMessages.HideAll();
            ManagerUserMessages.SetMessage(prmts);
        }

        public void OnDeathPlayer(Action onAccept, Action onCancel)
        {
            // Accept is offered only when AdGenerator reports that an ad can be shown.
            deathParams.UIParams.isAccept = AdGenerator.Static_CanShowAnyAD(true);
            deathParams.OnAccept = onAccept;
            deathParams.OnCancel = onCancel;
            // ManagerUserMessages drops the message if both actions are null.
            Show(deathParams);
        }

        public void OnMissionFail(Action onAccept, Action onCancel)
        {
            missionFailParams.UIParams.isAccept = AdGenerator.Static_CanShowAnyAD(true);
            missionFailParams.OnAccept = onAccept;
            missionFailParams.OnCancel = onCancel;
            Show(missionFailParams);
        }
    }
}
