/*
 * Loads every human voice clip from Resources once, in Awake, into a static table indexed by
 * gender (2), voice (3), sound kind (8) and variant (2). The language folder is chosen by
 * StaticData.RUL. The component also publishes itself in npc_dataSound. CanPlayFear is a shared
 * gate that grants one true at a time and reopens 0.2 s after each grant.
 */
using UnityEngine;
using System.Collections;
public class NPC_HumanSoundsData : MonoBehaviour {

    #region Var
    /// <summary>
    /// NPC_HumanSoundController indexes this with (int) casts of gender, voice and
    /// NPC_HumanSoundList. Those enum values must match the positions SetSound assigns, for example
    /// push at 4.
    /// </summary>
    public static AudioClip[,,,] sound  = new AudioClip[2, 3, 8, 2];

    public static NPC_HumanSoundsData npc_dataSound;

    private string langPath;
    private bool nowLimitFear;
    #endregion
    #region SetSound
    private void SetSound()
    {
        //Path resource
        for (int z = 0; z < sound.GetLength(0); z++)
        {
            string pthGender = string.Empty;
            if (z == 0)
                pthGender = NPC_AI_MGender.Male.ToString();
            if (z == 1)
                pthGender = NPC_AI_MGender.Female.ToString();
            pthGender += "/";

            for (int x = 0; x < sound.GetLength(1); x++)
            {
                string pthVoice = "_voice";
                if (x == 0)
                    pthVoice += 1;
                if (x == 1)
                    pthVoice += 2;
                if (x == 2)
                    pthVoice += 3;


                for (int c = 0; c < sound.GetLength(2); c++)
                {
                    string pthSoundFile = string.Empty;
                    if (c == 0)
                        pthSoundFile = NPC_HumanSoundList.death.ToString();
                    if (c == 1)
                        pthSoundFile = NPC_HumanSoundList.fear.ToString();
                    if (c == 2)
                        pthSoundFile = NPC_HumanSoundList.hurt.ToString();
                    if (c == 3)
                        pthSoundFile = NPC_HumanSoundList.target.ToString();
                    if (c == 4)
                        pthSoundFile = NPC_HumanSoundList.push.ToString();
                    if (c == 5)
                        pthSoundFile = NPC_HumanSoundList.sayhello.ToString();
                    if (c == 6)
                        pthSoundFile = NPC_HumanSoundList.sayagro.ToString();
                    if (c == 7)
                        pthSoundFile = NPC_HumanSoundList.sayquestion.ToString();

                    for (int v = 0; v < sound.GetLength(3); v++)
                    {
                        // For z, x, c and v all 0 with RUL false, this loads
                        // "Sounds/ENG/Human/Male/death_var1_voice1". Variants and voices are
                        // numbered from 1 in the path. A missing file leaves the slot null.
                        sound[z, x, c, v] = (AudioClip)Resources.Load(langPath + pthGender + pthSoundFile + "_var" + (v + 1) + pthVoice);

                    }
                }
            }
        }
    }
    #endregion
    #region Awake
    private void Awake()

    {

        // Must be set before SetSound, because every resource path starts with it.
        langPath = StaticData.RUL?"Sounds/RUS/Human/": "Sounds/ENG/Human/";
        npc_dataSound = this;
        SetSound();

    }
    #endregion
    #region Fear_Scream_Limit
    /// <summary>
    /// The first call returns true and blocks further true results until FearLimitCounter clears
    /// the flag 0.2 s later.
    /// </summary>
    public bool CanPlayFear()
    {
        if (!nowLimitFear)
        {
            StartCoroutine(FearLimitCounter());
            nowLimitFear = true;
            return true;
        }
        else
            return false;

    }
    private IEnumerator FearLimitCounter() // выключатель запрета
    {
        yield return new WaitForSeconds(0.2f);
        nowLimitFear = false;
    }
    #endregion
}
