/*
 * Sets up a tutorial cutscene. OnStart hides the grandpa's trigger zone, teleports the player, and
 * sets the widget fade values. It also equips the ShotShower and turns off player IK until
 * EndSettings turns it back on. The monsters are calmed into free-walking farm creatures, then the
 * music and m_Submission are started. Dialog1 to Dialog3 show localized lines in a named bubble.
 * KostylForStartMoving walks the player along a navmesh path from m_PlayerPos to m_plTarg, and it
 * does this only on its first call.
 */
using UnityEngine;
using PrilaVan;
using UnityEngine.AI;

namespace Tutorial
{
    public class Scene7 : AbstractCutscene
    {
        [SerializeField]
        private GameObject m_Submission;
        [SerializeField]
        private Transform m_PlayerPos;

        [SerializeField]
        private Transform m_MonstersParent;

        [SerializeField]
        private Transform m_ForLookAtCam;

        [SerializeField]
        private Transform m_plTarg;

        [SerializeField]
        private AudioClip m_AudioClip;

        private bool forKostyl = false;
        protected override void EndSettings()
        {
            Player.Info.IK.enabled = true;
        }

        protected override void OnStart()
        {
            #region GrandPa
            // Looks up the grandpa object by its storage key and, if it is found, deactivates the
            // TriggerZone object under it.
            GameObject GrandPaObj = PrilaVan.SpecialObjectsStorage.GetObject("W_GRANDPA");
            if (GrandPaObj != null) {
                GameObject op = GrandPaObj.GetComponentInChildren<TriggerZone>(true).gameObject;
                if(op != null) {
                    op.SetActive(false);
                }
            }
            #endregion

            
            PlayerHelper.TeleportForCutscene(m_PlayerPos);
            
            // Black widget color with slow widget speed for this scene; Scene8 uses the same color
            // with speed 0.5.
            m_WidgetColor = new Color(0, 0, 0, 1);
            m_SpeedWidget = 0.1f;

            // Adds ShotShower only when the inventory lacks it, then makes it the current weapon
            // either way.
            if (!Player.Info.Inventory.Weapons.Check(WeaponsKinds.ShotShower))
                Player.Info.Inventory.Weapons.AddWeapon(WeaponsKinds.ShotShower);
            Player.Info.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.ShotShower);

            Player.Info.IK.enabled = false;
            
            #region InitMonsters
            // The monster is taken from the first child of each child of m_MonstersParent. An
            // entry that fails a lookup is skipped and left partly configured. The array is local
            // and is not kept after OnStart.
            McLifeMover[] mlms = new McLifeMover[m_MonstersParent.childCount];
            for(int i = 0; i < mlms.Length; i++) {
                Transform tf = m_MonstersParent.GetChild(i);
                if(tf == null)
                    continue;

                tf = tf.GetChild(0);
                if(tf == null)
                    continue;

                mlms[i] = tf.GetComponent<McLifeMover>();
                if(mlms[i] == null)
                    continue;

                // Aggression toward the player is turned off, and the monster is flagged as a farm
                // life form before it is ordered to walk freely.
                mlms[i].AgrOnPlayer = false;

                McLifeInfo l_info = mlms[i].GetComponent<McLifeInfo>();
                if(l_info == null)
                    continue;

                l_info.farmlifeform = true;

                mlms[i].OrderFarmLifeFreeWalk();
                mlms[i].SetMcLifeMove(McLifeMove.Move);
            }

            #endregion

            MusicController.Play(m_AudioClip, true, true);

            m_Submission.SetActive(true);
        }

        public void EndScene() { }

        /// <summary>
        /// Calls OnActivation_TempPlayerMove on the first call only, as forKostyl latches; it
        /// returns true on every call.
        /// </summary>
        public bool KostylForStartMoving()
        {
            if (!forKostyl)
            {
                forKostyl = true;
                OnActivation_TempPlayerMove();
            }

            return true;
        }

        /// <summary>
        /// Each DialogN picks Russian or English text by StaticData.RUL and passes it to ShowDialog
        /// with 2.0 and the given bubble name.
        /// </summary>
        public void Dialog1(string bubblename)
        {
            ShowDialog(StaticData.RUL ? "Ну вот! Теперь ты готов!" : "Now you are prepared!", 2.0f, bubblename);
        }

        public void Dialog2(string bubblename)
        {
            ShowDialog(StaticData.RUL ? "Мой курятник в лесу захватили злые духи..." : "My farm was captured by evil spirits...", 2.0f, bubblename);
        }

        public void Dialog3(string bubblename)
        {
            ShowDialog(StaticData.RUL ? "...Только ты в силах уничтожить их!" : "...Only you can destroy them!", 2.0f, bubblename);
        }

        /// <summary>
        /// Computes a path across all navmesh areas from the cutscene start point to m_plTarg and
        /// gives it to the player's navigation agent.
        /// </summary>
        private void OnActivation_TempPlayerMove()
        {
            NavMeshPath path = new NavMeshPath();
            NavMesh.CalculatePath(m_PlayerPos.position, m_plTarg.position, NavMesh.AllAreas, path);

            if(path != null) {
                Player.Info.AI.Agent.SetPath(path);
            }
            else {
                Debug.LogError("EVERYTHING IS FUCKED UP!");
            }
        }
    }
}
