using System;

namespace PrilaVan
{
    /// <summary>
    /// A named speech bubble of a cutscene: its layout as JSON and the voice it is read with;
    /// TalkID names the voice in the editor until VoiceType is set.
    /// </summary>
    [Serializable]
    public class BubblePos
    {
        public string Name;
        public string JSON;
        public SimsTalkType VoiceType;
        public string TalkID;
    }
}
