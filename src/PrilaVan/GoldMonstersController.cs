/*
 * Singleton holding the gold-monster state: the UsingGold switch, the gold material, the colors
 * for each lifeform and a lazily created gold behaviour. The static entry points use the instance
 * m_I only when Can is true, and otherwise return false, null or 0. SetGold turns gold on. The
 * flag is cleared when DailyMissionMessageSender reports that the daily mission has ended; that
 * subscription is made in OnAwake and removed in Destroy. GetColors gives GoldMonstersMaster the
 * color pair to apply to a monster.
 */
using DailyMission;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class GoldMonstersController : MonoSingleton<GoldMonstersController>
    {
        [HideInInspector]
        public bool UsingGold;

        public Material GoldMonsterMaterial;


        public class GoldColors
        {
            /// <summary>
            /// Shader property IDs are resolved once in the static constructor, so later material
            /// calls avoid string lookups.
            /// </summary>
            public static readonly int ColorHash;
            public static readonly int AddColorHash;
            public static readonly Dictionary<string, ColorsContainter> GoldMonsterColors;

            static GoldColors()
            {
                // Channel values are 0–255 numbers scaled by CalcClr, so 144 gives about 0.565.
                // Every entry shares the add color (223, 163, 0), and only the base gray differs.
                // Keys must equal McLife.ToString() for GetColors(McLife) to find them.
                GoldMonsterColors = new Dictionary<string, ColorsContainter>();
                ColorHash = Shader.PropertyToID("_Color");
                AddColorHash = Shader.PropertyToID("_AddColor");
                // zombie
                GoldMonsterColors.Add("Zombie", new ColorsContainter(new Color(CalcClr(144f), CalcClr(144f), CalcClr(144f)),
                    new Color(CalcClr(223f), CalcClr(163f), 0f)));
                // creeper
                GoldMonsterColors.Add("Creeper", new ColorsContainter(new Color(CalcClr(77f), CalcClr(77f), CalcClr(77f)),
                    new Color(CalcClr(223f), CalcClr(163f), 0f)));
                // ent
                GoldMonsterColors.Add("Ent", new ColorsContainter(new Color(CalcClr(120f), CalcClr(120f), CalcClr(120f)),
                    new Color(CalcClr(223f), CalcClr(163f), 0f)));
            }

            /// <summary>
            /// For example, 223 becomes 223 / 255 ≈ 0.875.
            /// </summary>
            private static float CalcClr(float color)
            {
                return color / 255f;
            }
        }

        public class ColorsContainter
        {
            public Color Color;
            public Color AddColor;

            public ColorsContainter(Color color, Color addColor)
            {
                Color = color;
                AddColor = addColor;
            }
        }

        IGoldMonster m_GoldBehaviour;

        public static void SetGold()
        {
            if (Can)
                m_I.UsingGold = true;
        }

        /// <summary>
        /// The behaviour is created on the first call and reused after that, so GoldMosntersTest's
        /// counter carries over between calls.
        /// </summary>
        public static IGoldMonster GetGoldBehaviour()
        {
            if (!Can)
                return null;

            if (m_I.m_GoldBehaviour == null)
            {
                m_I.m_GoldBehaviour = new GoldMosntersTest(m_I);
            }

            return m_I.m_GoldBehaviour;
        }

        public static bool GetUsingGold()
        {
            return Can && m_I.UsingGold;
        }

        public static int GetGoldReward()
        {
            if (Can)
            {
                // GetGoldBehaviour is called here only to create the behaviour; the cached field
                // is read afterwards.
                if (m_I.m_GoldBehaviour == null)
                    GetGoldBehaviour();

                return m_I.m_GoldBehaviour.GetGoldReward();
            }

            return 0;
        }

        protected override void OnAwake()
        {
            DailyMissionMessageSender.OnDailyMissionEnded += OnMissionEnd;
        }

        protected override void Destroy()
        {
            DailyMissionMessageSender.OnDailyMissionEnded -= OnMissionEnd;
        }

        /// <summary>
        /// Until SetGold runs again, GetUsingGold and CanSpawnGold return false.
        /// </summary>
        void OnMissionEnd()
        {
            UsingGold = false;
        }

        /// <summary>
        /// TryGetValue leaves cc null for an unknown key, so callers get null and must handle it.
        /// </summary>
        public ColorsContainter GetColors(string key)
        {
            ColorsContainter cc;
            GoldColors.GoldMonsterColors.TryGetValue(key, out cc);
            return cc;
        }

        public ColorsContainter GetColors(McLife type)
        {
            return GetColors(type.ToString());
        }
    }
}
