/*
 * While UsingGold is on, every third CanSpawnGold call returns true: the counter goes 3, 2, 1
 * (false), reaches 0 (true) and resets to 3.
 */
using UnityEngine;

namespace PrilaVan
{
    public class GoldMosntersTest : GoldMonstersMaster
    {
        private int m_TestCounter;

        public GoldMosntersTest(GoldMonstersController gmc)
            : base(gmc)
        {
            m_TestCounter = 3;
        }

        public override bool CanSpawnGold()
        {
            // Calls made while gold is off leave the counter unchanged.
            if (!m_Gmc.UsingGold)
                return false;

            if (--m_TestCounter <= 0)
            {
                m_TestCounter = 3;
                return true;
            }

            return false;
        }
    }
}
