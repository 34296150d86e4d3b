/*
 * Keeps at most one message-parameter set per message type and, when asked to show a type, hands
 * the matching set to the ShowMessage callback.
 */
using System;
using System.Collections.Generic;

namespace UserMessages
{
    public class OfferShowModule : IShow
    {
        public Action<DefaultUserMessageParams> ShowMessage;

        private List<DefaultUserMessageParams> m_MessagesParams = new List<DefaultUserMessageParams>(5);
        public OfferShowModule() { }
        private bool GetParams(TypeUserMessage type, out DefaultUserMessageParams prmts)
        {
            for (int i = m_MessagesParams.Count - 1; i >= 0; --i)
            {
                if (m_MessagesParams[i].TypeMessage == type)
                {
                    prmts = m_MessagesParams[i];
                    return prmts != null;
                }
            }
            prmts = null;
            return false;
        }
        /// <summary>
        /// Returns false when no callback is assigned or no parameters exist for the type; true
        /// means the callback was invoked.
        /// </summary>
        public bool Show(TypeUserMessage TypeMessage)
        {
            DefaultUserMessageParams prmts;
            bool state = ShowMessage != null;
            if (state)
            {
                state = GetParams(TypeMessage, out prmts);
                if (state)
                    ShowMessage(prmts);
            }
            return state;
        }
        /// <summary>
        /// Null is ignored; a set whose type is already stored replaces that entry in place,
        /// otherwise it is appended. Returns this for chaining.
        /// </summary>
        public OfferShowModule Add(DefaultUserMessageParams prmts)
        {
            if (prmts == null) return this;
            var type = prmts.TypeMessage;
            for (int i = m_MessagesParams.Count - 1; i >= 0; --i)
            {
                if (m_MessagesParams[i].TypeMessage == type)
                {
                    m_MessagesParams[i] = prmts;
                    return this;
                }
            }
            m_MessagesParams.Add(prmts);
            return this;
        }

    }
}
