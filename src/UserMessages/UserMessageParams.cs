/*
 * Holds the data that describes user-facing messages: dialog, hint, offer and top dialog. Each
 * parameter class fixes its TypeUserMessage in its constructor and carries a typed UI payload
 * through the generic UserMessageParams<T>. GetUIParams returns that payload as the base type, so
 * a UIUserMessageElement can take any payload through SetParameters. OnAccept and OnCancel carry
 * the callbacks for the message's buttons.
 */
using System;
using UnityEngine;

namespace UserMessages
{
    /// <summary>
    /// Texts and sprites for the main area and the two buttons; TypeCancel chooses the cancel
    /// button's sprite style.
    /// </summary>
    public class UserMessageUIParams : DefaultUserMessageUIParams
    {
        public string main;
        public string cancel;
        public string accept;
        public Sprite mainSprite;
        public Sprite cancelSprite;
        public Sprite acceptSprite;
        public bool isAccept;
        public TypeSpriteButton TypeCancel;

    }

    /// <summary>
    /// Base for panel elements that show one message type; SetParameters returns a bool so the
    /// caller can tell whether the element took the payload.
    /// </summary>
    public abstract class UIUserMessageElement : IPanelElementUI
    {
        [SerializeField]
        protected TypeUserMessage m_TypeMessage;

        public TypeUserMessage TypeMessage
        {
            get
            {
                return m_TypeMessage;
            }
        }

        public abstract bool SetParameters(DefaultUserMessageUIParams prmts);
    }

    public abstract class DefaultUserMessageParams
    {
        /// <summary>
        /// Set only by subclass constructors; a subclass that does not set it is left with the
        /// enum's default value.
        /// </summary>
        protected TypeUserMessage m_Type;

        public System.Action OnAccept;

        public System.Action OnCancel;

        public abstract DefaultUserMessageUIParams GetUIParams();

        public TypeUserMessage TypeMessage
        {
            get
            {
                return m_Type;
            }
        }
    }

    /// <summary>
    /// Links each message type to its UI payload type. GetUIParams returns the stored payload, or
    /// null if it was never set.
    /// </summary>
    public class UserMessageParams<T> : DefaultUserMessageParams where T : DefaultUserMessageUIParams
    {
        public T UIParams;

        public override DefaultUserMessageUIParams GetUIParams()
        {
            return UIParams;
        }
    }

    /// <summary>
    /// Empty base type that lets differently shaped payloads pass through one SetParameters
    /// signature.
    /// </summary>
    public class DefaultUserMessageUIParams { }

    public class UserDialogMessageParams : UserMessageParams<UserMessageUIParams>
    {
        public UserDialogMessageParams()
        {
            m_Type = TypeUserMessage.Dialog;
        }
    }

    public class UserHintMessageControllerParams : UserMessageParams<UserMessageUIParams>
    {
        public float ShowTime;

        public UserHintMessageControllerParams()
        {
            m_Type = TypeUserMessage.Hint;
        }
    }

    /// <summary>
    /// Uses its own offer payload type instead of UserMessageUIParams, so offer elements expect
    /// that type.
    /// </summary>
    public class UserOfferMessageParams : UserMessageParams<UserOfferMessageUIParams>
    {
        public UserOfferMessageParams()
        {
            m_Type = TypeUserMessage.Offer;
        }
    }

    public class UserTopDialogMessageParams : UserMessageParams<UserMessageUIParams>
    {
        public UserTopDialogMessageParams()
        {
            m_Type = TypeUserMessage.TopDialog;
        }
    }
}
