// Stand-in for the ad service's kernel Advertising.InitAdCernel (outside code); not the real ad SDK: no ad ever begins, so ChangeState is never raised.
using System;

namespace Advertising
{
    public enum StateAdvert
    {
        Begin,
        Closed
    }

    public struct AdvertStateInfo
    {
        public StateAdvert StateAdvert;
    }

    public class AdvertCernel
    {
        public event Action<AdvertStateInfo> ChangeState;

        /// <summary>
        /// Drops pending ad requests; the stand-in has none. Subscribers to ChangeState stay.
        /// </summary>
        public void Clear()
        {
        }
    }

    public static class InitAdCernel
    {
        private static readonly AdvertCernel s_Cernel = new AdvertCernel();

        public static AdvertCernel GetAdvertCernel
        {
            get { return s_Cernel; }
        }
    }
}
