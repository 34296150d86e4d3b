/*
 * Dialog panel that fills a main text or image and the accept and cancel buttons from
 * UserMessageUIParams, then reports which button was released. Each element has a variant for use
 * beside a sprite and an Only variant for use without one. SetParameters enables at most one of
 * them per case and skips any field left unassigned in the inspector. Button events arrive from
 * UIPointerDownUpElements by id and are mapped to TypeButton for ButtonStatus, which
 * ManagerUserMessages subscribes to. A slide gesture hides the panel without raising it.
 */
using System;
using UserMessages;
using UnityEngine;
using UnityEngine.UI;

namespace UserMessages
{
    public class UIUserDialogMessage : UIUserMessageElement
    {
        /// <summary>
        /// Button ids as sent by Buttons; any other id is reported as Error.
        /// </summary>
        [SerializeField] private int iCancel;
        [SerializeField] private int iAccept = 1;
        [SerializeField] private int iExit = 2;

        [SerializeField] private Text MainMessage;
        [SerializeField] private Text MainMesageOnly;
        [SerializeField] private Image MainImage;
        [SerializeField] private Image MainImageOnly;
        [SerializeField] private Text CancelMessage;
        [SerializeField] private Text CancelMessageOnly;
        [SerializeField] private Image CancelImage;
        [SerializeField] private Text AcceptMesssage;
        [SerializeField] private Text AcceptMesssageOnly;
        [SerializeField] private Image AcceptImage;
        [SerializeField] private UIPointerDownUpElements Buttons;

        /// <summary>
        /// Chooses whether SetParameters recolors the accept button, swaps the cancel sprite, or
        /// does both.
        /// </summary>
        [SerializeField] private TypeSwitchImage m_TypeSwitchImage;
        [SerializeField] private Sprite Cancel;
        [SerializeField] private Sprite Accept;
        [SerializeField] private Sprite Default;
        [SerializeField] private Color Green;
        [SerializeField] private Color Gray;
        [SerializeField] private UISlideEvent SlideEvent;
        public event Action<TypeUserMessage, TypeButton> ButtonStatus;

        /// <summary>
        /// Forces this panel's type to Dialog whatever the inspector holds. Not called: the hint and
        /// top-dialog panels are this class too and keep their own type.
        /// </summary>
        private void Validate()
        {
            m_TypeMessage = TypeUserMessage.Dialog;
        }

        private void Awake()
        {
            if (Buttons)
            {
                Buttons.Callback += OnClickButtonsExtraHelp;
            }

            if (SlideEvent)
            {
                SlideEvent.Slide += OnSlide;
            }
        }

        private void OnSlide()
        {
            // Hides without raising ButtonStatus, so the manager keeps the pending message. Its
            // OnCancel then runs when a later message of this type abandons it.
            Active(false);
        }

        private void OnClickButtonsExtraHelp(int id, bool state)
        {
            // Calls with state true are ignored; only the false call is handled.
            if (state)
                return;
            
            // The panel hides before reporting, so the manager's own hide check later finds it
            // inactive.
            Active(false);

            if (ButtonStatus != null)
            {
                TypeButton tb = TypeButton.Error;
                if (id == iAccept)
                {
                    tb = TypeButton.Accept;
                }
                else if (id == iCancel)
                {
                    tb = TypeButton.Cancel;
                }
                else if (id == iExit)
                {
                    tb = TypeButton.Exit;
                }
                // Example with the default ids: id 1 gives Accept, and id 5 gives Error.
                ButtonStatus(TypeMessage, tb);
            }
        }

        public override bool SetParameters(DefaultUserMessageUIParams prms)
        {
            var prmtrs = prms as UserMessageUIParams;

            if (prmtrs == null)
                return false;

            var haveMainSprite = prmtrs.mainSprite != null;

            // The local Accept shadows the Accept sprite field, which is why the field is reached
            // as this.Accept below.
            var Accept = prmtrs.isAccept;
            var haveAcceptSprite = prmtrs.acceptSprite != null;
            var haveCancelSprite = prmtrs.cancelSprite != null;

            var doAcceptMessage = !string.IsNullOrEmpty(prmtrs.accept);

            // Image-only mode needs no accept text, an assigned MainImageOnly and a main sprite.
            // In that mode the large image replaces MainImage.
            var onlyImageDialoge = !doAcceptMessage && MainImageOnly && haveMainSprite;


            if (MainMessage)
            {
                // The main text goes to MainMessage beside a sprite and to MainMesageOnly
                // otherwise. MainMessage stays enabled even in image-only mode.
                if (haveMainSprite)
                {
                    MainMessage.text = prmtrs.main;
                }
                MainMessage.enabled = haveMainSprite;
            }

            if (MainMesageOnly)
            {
                if (!haveMainSprite)
                {
                    MainMesageOnly.text = prmtrs.main;
                }
                MainMesageOnly.enabled = !haveMainSprite;
            }

            if (MainImageOnly)
            {
                MainImageOnly.enabled = onlyImageDialoge;
                if (onlyImageDialoge)
                {
                    MainImageOnly.sprite = prmtrs.mainSprite;
                }
            }

            if (MainImage)
            {
                MainImage.enabled = haveMainSprite && !onlyImageDialoge;
                if (haveMainSprite && !onlyImageDialoge)
                {
                    MainImage.sprite = prmtrs.mainSprite;
                }
            }

            // Which cancel text variant is used depends on the cancel sprite, not on whether
            // cancel text is given.
            if (CancelImage)
            {
                CancelImage.enabled = prmtrs.cancelSprite != null;
                CancelImage.sprite = prmtrs.cancelSprite;
            }

            if (CancelMessage)
            {
                CancelMessage.enabled = haveCancelSprite;
                if (haveCancelSprite)
                {
                    CancelMessage.text = prmtrs.cancel;
                }
            }

            if (CancelMessageOnly)
            {
                CancelMessageOnly.enabled = !haveCancelSprite;
                if (!haveCancelSprite)
                {
                    CancelMessageOnly.text = prmtrs.cancel;
                }
            }

            if (AcceptMesssage)
            {
                // When isAccept is false, all accept texts and the image are hidden. Example: with
                // acceptSprite set, accept "Free" and isAccept true, AcceptMesssage and
                // AcceptImage show and AcceptMesssageOnly hides.
                AcceptMesssage.enabled = (Accept && haveAcceptSprite);
                if (Accept && haveAcceptSprite)
                {
                    AcceptMesssage.text = prmtrs.accept;
                }
            }

            if (AcceptMesssageOnly)
            {
                AcceptMesssageOnly.enabled = (Accept && !haveAcceptSprite);
                if (Accept && !haveAcceptSprite)
                {
                    AcceptMesssageOnly.text = prmtrs.accept;
                }
            }

            if (AcceptImage)
            {
                AcceptImage.enabled = haveAcceptSprite && Accept;
                if (haveAcceptSprite && Accept)
                {
                    AcceptImage.sprite = prmtrs.acceptSprite;
                }
            }
         
            if (Buttons)
            {
                // The accept button is tinted Green when usable and Gray otherwise.
                if (m_TypeSwitchImage == TypeSwitchImage.Color || m_TypeSwitchImage == TypeSwitchImage.SpriteAndColor)
                {
                    Buttons.SetColorTriggerSprite(iAccept, Accept ? Green : Gray);
                }

                if (m_TypeSwitchImage == TypeSwitchImage.Sprite || m_TypeSwitchImage == TypeSwitchImage.SpriteAndColor)
                {
                    var sp = Default;
                    // Red picks the Cancel sprite, Green picks the Accept sprite field, and
                    // anything else picks Default.
                    if (prmtrs.TypeCancel == TypeSpriteButton.Red)
                    {
                        sp = Cancel;
                    }
                    else if (prmtrs.TypeCancel == TypeSpriteButton.Green)
                    {
                        sp = this.Accept;
                    }

                    Buttons.SetTriggerSprite(iCancel, sp);
                }

                // An unusable accept button cannot be clicked, so it cannot produce Accept.
                Buttons.ActiveClickable(iAccept, Accept);
            }

            Active(true);

            // Any UserMessageUIParams is accepted. False is returned only for other parameter
            // types, which the manager treats as not shown.
            return true;
        }
    }
}
