/*
 * Mutable record passed with MissionChange. The controller reuses one instance for every
 * notification, so a listener that keeps it sees later values, not a snapshot.
 */
using UnityEngine;

namespace PrilaVan
{
    public class WholeMissionInfo
    {
        public WholeState PrevState { get; set; }
        public WholeState State { get; set; }
        public WholeResult Result { get; set; }
        public bool IsAutoRestart { get; set; }
        public string ID { get; set; }

        public void ClearResult()
        {
            Result = WholeResult.None;
        }
    }
}
