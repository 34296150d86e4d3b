/*
 * Offer that may be shown only while its period check passes and an optional extra condition
 * holds; showing is delegated to OfferInfo, and a normal successful show restarts the period.
 */
using System;

namespace UserMessages
{
    public class OfferControl : IOffer
    {
        private TypeOffer           m_TypeOffer;
        private Func<bool>          m_AdditionalLimited;
        private string              m_EventStr;
        private string              m_Description;
        private OfferInfo           m_OfferInfo;
        private Period              m_Period;
        public OfferControl(TypeOffer TypeOffer, OfferInfo OfferInfo, Period Period, Func<bool> AdditionalLimited = null)
        {
            m_TypeOffer             = TypeOffer;
            m_OfferInfo             = OfferInfo;
            m_Period                = Period;
            m_AdditionalLimited     = AdditionalLimited;
        }
        public string       Event
        {
            get { return m_EventStr; }
        }
        public string       Description
        {
            get { return m_Description; }
        }
        public void         AddEventStrings(string eventStr, string description)
        {
            m_EventStr              = eventStr;
            m_Description           = description;
        }
        public TypeOffer    Type
        {
            get { return m_TypeOffer; }
        }
        public bool         CanShow
        {
            // A null extra condition counts as true, and the condition is not invoked when the
            // period check fails.
            get { return m_Period.CheckEnd() && (m_AdditionalLimited == null ? true : m_AdditionalLimited.Invoke()); }
        }
        public ShowTypeOffer ShowType
        {
            get { return m_OfferInfo.m_ShowType; }
        }
        public TypeUserMessage MessageType
        {
            get { return m_OfferInfo.m_TypeMessage; }
        }
        public bool Show(bool force = false)
        {
            // A forced show skips CanShow and does not restart the period.
            if (force)
            {
                return m_OfferInfo.Show();
            }
            bool res = CanShow;
            if (res)
            {
                res = m_OfferInfo.Show();
                // The period restarts only when the message was actually shown.
                if (res) m_Period.Start();
            }
            return res;
        }
    }
}
