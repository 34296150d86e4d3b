/*
 * Holds an offer's show and message types and passes the message type to its show module.
 */
namespace UserMessages
{
    public class OfferInfo
    {
        public ShowTypeOffer    m_ShowType;
        public TypeUserMessage  m_TypeMessage;
        public IShow            ShowModule;
        public OfferInfo() { }
        public bool Show()
        {
            return ShowModule.Show(m_TypeMessage);
        }
    }
}
