/*
 * Maps bubble names to their saved JSON layout and voice type. Awake copies the serialized
 * BubblePos entries into a dictionary. It keeps the first entry of any duplicate name and logs an
 * error for each later one. BubbleBase returns a default InnerBubblePos, with null JSON, for
 * unknown names. In the editor, OnValidate fills each entry whose VoiceType is None with the
 * SimsTalkType whose name equals its TalkID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bubble;

namespace PrilaVan
{
    public struct InnerBubblePos
    {
        public string JSON;
        public SimsTalkType VoiceType;

        public InnerBubblePos(string json, SimsTalkType voiceType)
        {
            JSON = json; VoiceType = voiceType;
        }
    }

    public class BubbleController : MonoBehaviour
    {
        [SerializeField] private BubblePos[] m_BubblePositions;
        Dictionary<string, InnerBubblePos> m_BubbleBase = new Dictionary<string, InnerBubblePos>();

        private void Awake()
        {
            for (int i = 0; i < m_BubblePositions.Length; i++)
            {
                if (!m_BubbleBase.ContainsKey(m_BubblePositions[i].Name))
                {
                    m_BubbleBase.Add(m_BubblePositions[i].Name,
                        new InnerBubblePos(m_BubblePositions[i].JSON, m_BubblePositions[i].VoiceType));
                }
                else
                {
                    Debug.LogError("Ты используешь одинаковые имена для баблов! Исправляй это на " + this.gameObject.name);
                }
            }
        }

        public InnerBubblePos BubbleBase(string name)
        {
            if (!m_BubbleBase.ContainsKey(name))
                return new InnerBubblePos();
            return m_BubbleBase[name];
        }

        private void OnValidate()
        {
            var allVal = (SimsTalkType[])Enum.GetValues(typeof(SimsTalkType));
            for (int i = 0; i < m_BubblePositions.Length; i++)
            {
                // Entries that already have a voice type are left alone, and a TalkID that matches
                // no enum name leaves the entry at None.
                if (m_BubblePositions[i].VoiceType != SimsTalkType.None) continue;
                for (int j = 0; j < allVal.Length; j++)
                {
                    if (allVal[j].ToString() == m_BubblePositions[i].TalkID)
                    {
                        m_BubblePositions[i].VoiceType = allVal[j];
                        break;
                    }
                }
            }
        }

    }
}
