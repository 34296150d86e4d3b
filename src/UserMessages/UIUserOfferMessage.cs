/*
 * Offer panel holding several offer views, each tied to a TypeOffer, that shows only the view
 * matching the requested type. Every container's buttons feed one handler, which maps ids to
 * TypeButton and raises ButtonStatus after hiding the panel. SetParameters returns false when no
 * container matches, so ManagerUserMessages drops that message.
 */
using System;
using UserMessages;
using UnityEngine;

namespace UserMessages
{
    /// <summary>
    /// Parameters for the offer panel: which offer to show, whether it is a review display, and the
    /// accept button text.
    /// </summary>
    public class UserOfferMessageUIParams : DefaultUserMessageUIParams
    {
        public TypeOffer Type;
        public ShowTypeOffer ShowType;
        public string ButtonAcceptMessage;
    }

    public class UIUserOfferMessage: UIUserMessageElement
    {
        [SerializeField] private OfferContainer[] Offers;

        [SerializeField] private int iCancel;
        [SerializeField] private int iAccept = 1;
        [SerializeField] private int iExit = 2;

        public event Action<TypeUserMessage, TypeButton> ButtonStatus;

        [Serializable]
        private class OfferContainer
        {
            public TypeOffer Type;
            [SerializeField] private UIOffer Offer;
            [SerializeField] private UIPointerDownUpElements Buttons;

            /// <summary>
            /// Removing before adding keeps a single subscription even if Init runs again, because
            /// delegates with the same target and method compare equal.
            /// </summary>
            public void Init(Action<int, bool> callbackBtns)
            {
                if (Buttons != null)
                {
                    Buttons.Callback -= callbackBtns;
                    Buttons.Callback += callbackBtns;
                }
            }

            public void Active(bool state, string buttonAcceptText, bool additional = false)
            {
                if (Offer != null)
                {
                    Offer.Active(state, buttonAcceptText, additional);
                }
            }
        }

        private void Validate()
        {
        }

        private void Awake()
        {
            Validate();

            LocalInit();
        }

        private void LocalInit()
        {
            // One delegate is shared by all containers, so every offer's buttons use the same id
            // mapping.
            var callbackBtns = new Action<int, bool>(OnClickButtonsExtraHelp);

            for (int i = 0; i < Offers.Length; i++)
            {
                Offers[i].Init(callbackBtns);
            }
        }

        private void OnClickButtonsExtraHelp(int id, bool state)
        {
            // Only the false call is handled; unmatched ids report Error.
            if (state)
                return;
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
                ButtonStatus(TypeMessage, tb);
            }
        }

        public override bool SetParameters(DefaultUserMessageUIParams prms)
        {
            var prmtrs = prms as UserOfferMessageUIParams;

            if (prmtrs == null)
                return false;

            bool result = false;
            bool activeUI = false;

            for (int i = 0; i < Offers.Length; i++)
            {
                var offer = Offers[i];
                // Every container is visited: matches are shown and all others hidden, so several
                // containers of one type would all show.
                result = offer.Type == prmtrs.Type;
                if (result)
                {
                    activeUI = true;
                    Active(true);
                }
                // The Review show type is passed as the additional flag.
                offer.Active(result, prmtrs.ButtonAcceptMessage, prmtrs.ShowType == ShowTypeOffer.Review);
            }

            // With no match, every offer is hidden, the panel's own active state is left as it
            // was, and false is returned.
            return activeUI;
        }
    }
}
