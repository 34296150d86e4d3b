/*
 * Data for aid shop items. The base holds icon, cost and name hash, and AidElementInfo adds one
 * language's header and description. The inspector variant stores both languages, a Name and an
 * Active flag.
 */
using UnityEngine;

namespace PrilaVan
{
    [System.Serializable]
    public class AidElementInfoBase
    {
        public Sprite Icon;
        [HideInInspector]
        public int NameHash;
        public int Cost;

        public AidElementInfoBase(int hash, Sprite icon, int cost)
        {
            Icon = icon;
            Cost = cost;
            NameHash = hash;
        }

        /// <summary>
        /// Needed by AidElementInfoInspector, which declares no constructor and so implicitly calls
        /// this one.
        /// </summary>
        public AidElementInfoBase() { }
    }

    public class AidElementInfo : AidElementInfoBase
    {
        public string Header;
        public string Description;

        public AidElementInfo(int hash, Sprite icon, int cost, string header, string description) : base(hash, icon, cost)
        {
            Header = header;
            Description = description;
        }
    }

    [System.Serializable]
    public class AidElementInfoInspector : AidElementInfoBase
    {
        public string RuHeader;
        public string EnHeader;
        public string RuDescription;
        public string EnDescription;
        public string Name;
        public bool Active;
    }
}
