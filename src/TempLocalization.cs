/*
 * Serializable table of texts by key and language. A lookup finds the node by key and returns the
 * text in the requested language. If that is missing it falls back to m_DefaultLanguage, then to
 * an empty string. The current language is set on first use from StaticData.RUL, Russian or
 * English. It is cached in static fields shared by all instances. Add extends the node for an
 * existing key or creates a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TempLocalization : IInstanceGetObjectByKey<string, string>
{
    [SerializeField] private SystemLanguage m_DefaultLanguage = SystemLanguage.English;

    [SerializeField] private List<Node> m_Texts;

    private const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.English;

    private static bool m_IsSetLang;
    private static SystemLanguage m_CurrentLanguage;

    private SystemLanguage CurrentLanguage
    {
        get {
            if (!m_IsSetLang) {
                m_IsSetLang = true;
                m_CurrentLanguage = (StaticData.RUL) ? SystemLanguage.Russian : SystemLanguage.English;
            }

            return m_CurrentLanguage;
        }
    }

    public string Get(string key) {
        SystemLanguage curLang = CurrentLanguage;

        // Searched from the end, so with duplicate keys the last node wins.
        for (int i = m_Texts.Count - 1; i > -1; i--)
            if (m_Texts[i].Key == key)
                return m_Texts[i].Get(curLang, m_DefaultLanguage);

        return string.Empty;
    }

    public string Get(string key, SystemLanguage lang) {
        for (int i = m_Texts.Count - 1; i > -1; i--)
            if (m_Texts[i].Key == key)
                return m_Texts[i].Get(lang, m_DefaultLanguage);

        return string.Empty;
    }

    /// <summary>
    /// Adding a language already present appends another entry, and Node.Get returns the later one
    /// because it also searches from the end.
    /// </summary>
    public void Add(string key, SystemLanguage lang, string text) {
        for (int i = m_Texts.Count - 1; i > -1; i--)
            if (m_Texts[i].Key == key) {
                m_Texts[i].Add(lang, text);
                return;
            }

        Node node = new Node() { Key = key };
        node.Add(lang, text);
        m_Texts.Add(node);
    }

    /// <summary>
    /// Dictionary keys are SystemLanguage values stored as int.
    /// </summary>
    public void Add(string key, Dictionary<int, string> dict) {
        for (int i = m_Texts.Count - 1; i > -1; i--)
            if (m_Texts[i].Key == key) {
                foreach (int l in dict.Keys)
                    m_Texts[i].Add((SystemLanguage)l, dict[l]);

                return;
            }

        Node node = new Node() { Key = key };

        foreach (int l in dict.Keys)
            node.Add((SystemLanguage)l, dict[l]);

        m_Texts.Add(node);
    }

    [Serializable]
    public class Node
    {
        [TextArea] public string Key;

        [SerializeField] private List<NodeLanguage> m_LocalVals;

        public Node() {
            m_LocalVals = new List<NodeLanguage>(10);
        }

        public void Add(SystemLanguage lang, string val) {
            m_LocalVals.Add(new NodeLanguage { Language = lang, Value = val });
        }

        /// <summary>
        /// Example: a node has only English, lang is Russian and the default is English. The first
        /// loop misses, lang differs from the default, and the second loop returns the English
        /// text.
        /// </summary>
        public string Get(SystemLanguage lang, SystemLanguage DefaultLanguage = DEFAULT_LANGUAGE) {
            for (int i = m_LocalVals.Count - 1; i > -1; i--)
                if (m_LocalVals[i].Language == lang)
                    return m_LocalVals[i].Value;

            // Skips a second search that would look for the same language again.
            if (lang == DefaultLanguage)
                return string.Empty;

            for (int i = m_LocalVals.Count - 1; i > -1; i--)
                if (m_LocalVals[i].Language == DefaultLanguage)
                    return m_LocalVals[i].Value;

            return string.Empty;
        }

        [Serializable]
        class NodeLanguage
        {
            public SystemLanguage Language = DEFAULT_LANGUAGE;
            [TextArea] public string Value;
        }
    }
}
