/*
 * Fluent builder for OfferControl: Init stores the offer, show and message types and clears any
 * gathered parts, the Add methods collect the show module, period, extra condition and event
 * strings, and Build creates the offer once. After Build, AddInfo, AddPeriod and AddLimited are
 * ignored and Build keeps returning the cached offer until Clear or Init resets the builder.
 */
using System;

namespace UserMessages
{
    public class OffersBuilder
    {
        private bool                isBuild;
        private TypeOffer           type;
        private ShowTypeOffer       showType;
        private TypeUserMessage     messageType;
        private OfferInfo           info;
        private OfferControl        offer;
        private Period              period;
        private Func<bool>          additionalLimited;
        private string              m_EventStr, m_Description;

        public OffersBuilder() {}
        /// <summary>
        /// The parameterless constructor leaves the types at their defaults, so Init must be called
        /// before AddInfo.
        /// </summary>
        public OffersBuilder(TypeOffer type, ShowTypeOffer showType, TypeUserMessage messageType)
        {
            Init(type, showType, messageType);
        }
        public bool IsBuild {
            get { return isBuild; }
        }
        public OffersBuilder    Init(TypeOffer type, ShowTypeOffer showType, TypeUserMessage messageType)
        {
            this.type           = type;
            this.showType       = showType;
            this.messageType    = messageType;
            // Init discards every part gathered so far, so Add calls must follow it.
            Clear();
            return this;
        }
        public OffersBuilder    Clear()
        {
            info                = null;
            offer               = null;
            period              = null;
            additionalLimited   = null;
            isBuild             = false;
            m_EventStr          = m_Description = null;
            return this;
        }
        /// <summary>
        /// Not blocked after Build, but the values only reach the offer at the next Build after a
        /// reset.
        /// </summary>
        public OffersBuilder    AddEventStrings(string eventStr, string description)
        {
            m_EventStr              = eventStr;
            m_Description           = description;
            return this;
        }

        private OffersBuilder MessageConsole()
        {
            return this;
        }

        /// <summary>
        /// Reads showType and messageType at call time, so a later Init does not change an info
        /// already created.
        /// </summary>
        public OffersBuilder AddInfo(IShow showModule)
        {
            if (isBuild) return MessageConsole();
            info = new OfferInfo()
            {
                m_ShowType = showType,
                m_TypeMessage = messageType,
                ShowModule = showModule
            };
            return this;
        }

        public OffersBuilder AddPeriod(float periodTime)
        {
            if (isBuild) return MessageConsole();
            period = new Period(periodTime);
            return this;
        }

        public OffersBuilder AddLimited(Func<bool> func)
        {
            if (isBuild) return MessageConsole();
            additionalLimited = func;
            return this;
        }

        /// <summary>
        /// Passes whatever parts were collected, null for any Add method not called, and copies the
        /// event strings onto the new offer.
        /// </summary>
        public OfferControl Build()
        {
            if (isBuild) return offer;
            offer = new OfferControl(type, info, period, additionalLimited);
            offer.AddEventStrings(m_EventStr, m_Description);
            isBuild = true;
            return offer;
        }
    }
}
