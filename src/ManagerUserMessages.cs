/*
 * Routes message requests to one of up to four panels and turns each panel's button result into
 * the caller's accept or cancel callback. Static SetMessage, Hide and HideAll forward to the
 * single live instance. Start registers each assigned panel in a dictionary keyed by its message
 * type and subscribes to its ButtonStatus. For each type, the node keeps the panel and at most one
 * pending message. Showing a new message first abandons the old one, and any button, hide or
 * abandon outcome clears the pending message and runs at most one of its callbacks. Listeners can
 * watch ShowMessage before and after a panel is filled, and ButtonsStatus after a result.
 */
using System;
using System.Collections.Generic;
using UserMessages;
using UnityEngine;

public class ManagerUserMessages: MonoBehaviour
{
    /// <summary>
    /// Single live instance, set in Awake. A second component destroys itself, so the first keeps
    /// serving the static calls.
    /// </summary>
    private static ManagerUserMessages I;

    [SerializeField] private UIUserDialogMessage m_UIUserDialogMessagePanel;
    [SerializeField] private UIUserDialogMessage m_UIUserTopDialogMessagePanel;
    [SerializeField] private UIUserDialogMessage m_UIUserHintMessagePanel;
    [SerializeField] private UIUserOfferMessage m_UIUserOfferMessagePanel;

    public enum TypeOrderShowMessage
    {
        Before,
        After
    }

    /// <summary>
    /// Nodes keyed by (int)TypeUserMessage, so a type has at most one panel and one pending
    /// message.
    /// </summary>
    private Dictionary<int, Node> m_UIMessageElems = new Dictionary<int, Node>(5);

    private class Node
    {
        public UIUserMessageElement UI;
        /// <summary>
        /// Message whose callbacks are still owed. It is set after a successful show and cleared
        /// before its callback runs.
        /// </summary>
        public DefaultUserMessageParams LastMessage;
    }

    /// <summary>
    /// Raised with Before just ahead of filling a panel, and with After only if the panel accepted
    /// the parameters.
    /// </summary>
    public static event Action<TypeOrderShowMessage, TypeUserMessage> ShowMessage;
    /// <summary>
    /// Raised after a pending message's callback has run, with the panel type and the outcome,
    /// Abandoned included.
    /// </summary>
    public static event Action<TypeUserMessage, TypeButton> ButtonsStatus;

    /// <summary>
    /// Uses Unity's overloaded null check, so a destroyed instance or object also turns the static
    /// calls into no-ops.
    /// </summary>
    private static bool Can { get { return I != null && I.gameObject != null; } }

    public static void SetMessage(DefaultUserMessageParams prmts) { if (Can) I.InnerSetMessage(prmts); }
    public static void HideAll() { if (Can) I.AllDeactiveUI(); }
    public static void Hide(TypeUserMessage typeMessage) { if (Can) I.DeactiveUI(typeMessage); }

    private void Awake()
    {
        if (I != null)
        {
            EditorDebugError.DublicateScript(GetType(), I.gameObject, gameObject, false);
            Destroy(this);
            return;
        }

        I = this;
    }

    private void Start()
    {
        InitUI();
    }

    /// <summary>
    /// Unsubscribes from every panel, drops all static event listeners and frees the instance slot,
    /// after which static calls do nothing.
    /// </summary>
    private void Destroy()
    {
        InitUICallback(false);
        ShowMessage= null;
        ButtonsStatus = null;
        I = null;
    }

    private void AddUIElement(UIUserMessageElement elem)
    {
        if (elem == null)
            return;

        // The panel's own type picks the slot. A later panel whose type is already registered is
        // ignored, so the registration order in InitUI decides which panel wins.
        var key = (int)elem.TypeMessage;
        if (!m_UIMessageElems.ContainsKey(key))
        {
            m_UIMessageElems.Add(key, new Node {UI = elem});
        }
    }

    private void AddRemoveLastMessage(DefaultUserMessageParams last, bool add)
    {
        if (last == null)
            return;

        var key = (int)last.TypeMessage;

        Node node;
        if (m_UIMessageElems.TryGetValue(key, out node))
        {
            // Called with add false only for the message already stored, so it simply empties the
            // slot.
            node.LastMessage = add ? last : null;
        }
    }

    private DefaultUserMessageParams GetLastMessage(TypeUserMessage typeMessage)
    {
        var key = (int)typeMessage;

        Node node;
        if (m_UIMessageElems.TryGetValue(key, out node))
        {
            return node.LastMessage;
        }

        return null;
    }

    private void InitUI()
    {
        AddUIElement(m_UIUserDialogMessagePanel);
        AddUIElement(m_UIUserTopDialogMessagePanel);
        AddUIElement(m_UIUserHintMessagePanel);
        AddUIElement(m_UIUserOfferMessagePanel);

        InitUICallback(true);
    }

    private void InitUICallback(bool state)
    {

        // Every handler is removed first, so calling this again with true never subscribes twice;
        // false leaves all panels unsubscribed.
        if (m_UIUserDialogMessagePanel)
        {
            m_UIUserDialogMessagePanel.ButtonStatus -= OnButtonsStatus;
        }

        if (m_UIUserTopDialogMessagePanel)
        {
            m_UIUserTopDialogMessagePanel.ButtonStatus -= OnButtonsStatus;
        }

        if (m_UIUserHintMessagePanel)
        {
            m_UIUserHintMessagePanel.ButtonStatus -= OnButtonsStatus;
        }

        if (m_UIUserOfferMessagePanel)
        {
            m_UIUserOfferMessagePanel.ButtonStatus -= OnButtonsStatus;
        }

        if (state)
        {
            if (m_UIUserDialogMessagePanel)
            {
                m_UIUserDialogMessagePanel.ButtonStatus += OnButtonsStatus;
            }

            if (m_UIUserTopDialogMessagePanel)
            {
                m_UIUserTopDialogMessagePanel.ButtonStatus += OnButtonsStatus;
            }

            if (m_UIUserHintMessagePanel)
            {
                m_UIUserHintMessagePanel.ButtonStatus += OnButtonsStatus;
            }

            if (m_UIUserOfferMessagePanel)
            {
                m_UIUserOfferMessagePanel.ButtonStatus += OnButtonsStatus;
            }


        }
    }

    private void InnerSetMessage(DefaultUserMessageParams prmts)
    {
        if (prmts == null)
            return;

        // A message with neither callback is never shown, since there would be nothing to report
        // back.
        if (prmts.OnAccept == null && prmts.OnCancel == null)
            return;

        var result = Show(prmts);
        // If no panel exists for the type or the panel rejects the params, nothing is stored and
        // the old pending message stays.
        if (!result)
             return;

        // Abandons the message this type was still holding: its OnCancel runs and ButtonsStatus
        // reports Abandoned. This must happen before the new message is stored, or the new one
        // would be found and cancelled at once. Example: dialog A is pending, then SetMessage(B)
        // of the same type fills the panel, A's cancel fires, and B becomes pending.
        OnButtonsStatus(prmts.TypeMessage, TypeButton.Abandoned);
        AddRemoveLastMessage(prmts, true);
    }

    private void CallShowMessageEvent(TypeOrderShowMessage order, TypeUserMessage type)
    {
        if (ShowMessage != null)
        {
            ShowMessage(order, type);
        }
    }

    private void AllDeactiveUI()
    {
        foreach (var node in m_UIMessageElems.Values)
        {
            // Only active panels act, so inactive ones leave their pending message in place.
            DeactiveGoUI(node.UI.TypeMessage, node.UI.gameObject);
        }
    }

    private void DeactiveGoUI(TypeUserMessage type, GameObject go)
    {
        if (go != null && go.activeSelf)
        {
            // Relies on each panel's GameObject carrying an IPanelElementUI component.
            go.GetComponent<IPanelElementUI>().Active(false);
            // Hiding counts as an abandon and runs the pending OnCancel.
            OnButtonsStatus(type, TypeButton.Abandoned);
        }
    }

    private void DeactiveUI(TypeUserMessage type)
    {
        Node node;
        if(m_UIMessageElems.TryGetValue((int)type, out node))
        {
            DeactiveGoUI(type, node.UI.gameObject);
        }
    }

    private bool Show(DefaultUserMessageParams prmts)
    {
        var type = prmts.TypeMessage;

        Node node;
        var result = m_UIMessageElems.TryGetValue((int)type, out node);
        if (result)
        {
            CallShowMessageEvent(TypeOrderShowMessage.Before, type);
            // Returns false when the panel does not accept this parameter type, and the After
            // event is then not raised.
            result = node.UI.SetParameters(prmts.GetUIParams());
            if (result)
            {
                CallShowMessageEvent(TypeOrderShowMessage.After, type);
            }
        }

        return result;
    }

    private void OnButtonsStatus(TypeUserMessage typeMessage, TypeButton status)
    {
        var last = GetLastMessage(typeMessage);

        if (last == null)
            return;

        // Cleared before any callback runs. A callback that shows a new message of this type
        // therefore keeps that message, and a second status for the same message finds nothing.
        AddRemoveLastMessage(last, false);

        var onAccept = last.OnAccept;
        var onCancel = last.OnCancel;

        // Only Accept reaches OnAccept; Cancel, Exit, Error, Abandoned and any other status all
        // run OnCancel.
        switch (status)
        {
            case TypeButton.Accept:
                {
                    if (onAccept != null)
                        onAccept();
                }
                break;
            case TypeButton.Cancel:
            case TypeButton.Exit:
                {
                    if (onCancel != null)
                        onCancel();
                }
                break;
            case TypeButton.Error:
                {
                    if (onCancel != null)
                        onCancel();
                }
                break;

            default:
                {
                    if (onCancel != null)
                        onCancel();
                }
                break;
        }

        // Listeners hear a status only when a pending message existed.
        if (ButtonsStatus != null)
        {
            ButtonsStatus(typeMessage, status);
        }
    }
}
