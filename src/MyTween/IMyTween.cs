using System;

namespace MyTween
{
    /// <summary>
    /// A tween that plays from its start to its end state, or back; OnFinish is called when it ends.
    /// </summary>
    public interface IMyTween
    {
        void PlayForwrd(Action OnFinish);
        void PlayRewers(Action OnFinish);
    }
}
