/*
 * Sets up a human NPC from the options chosen on this component, and announces those options when
 * play starts. EditorAIInit builds the AI only while AI_Created is false, and NPC_CreateInit sends
 * Human life forms to NPC_HumanInit. NPC_HumanInit adds the controller, walker, sound, audio and
 * debug components, then picks an occupation component. Only Townspeople ends with AI_Created
 * true; the other occupations log an error and destroy AI_Object. Start passes the life form,
 * occupation and behaviour to any subscribers of NPC_AI_EventSetDefault.
 */
using System;
using UnityEngine;

public class NPC_AI_Main : MonoBehaviour
{
    //---------Этот контроллер используется в созданном NPC------
    public bool AI_Created;

    /// <summary>
    /// Destroyed by NPC_HumanInit when the chosen occupation has no component to build.
    /// </summary>
    public GameObject AI_Object;

    //-------------------------------------
    [HideInInspector]
    public bool npc_Alive;

    public NPC_AI_MLifeForm npc_AI_LifeForm;
    public NPC_AI_MGender npc_AI_Gender;
    public NPC_AI_MVoiceSelector npc_AI_VoiceSelect;

    public NPC_AI_MOccupation npc_AI_Occupation;
    public NPC_AI_MBehavior npc_AI_Behavior;

    public bool npc_AI_RandomBehaviorOnStart;
    public bool npc_AI_RandomVoiceOnStart;

    [HideInInspector]
    public AudioSource npc_AudioSource;

    //-----Delegates-------

    public event Action<NPC_AI_MLifeForm, NPC_AI_MOccupation, NPC_AI_MBehavior> NPC_AI_EventSetDefault;
    //-------------------------------------

    public void EditorAIInit()
    {
        if (!AI_Created)
        {
            NPC_CreateInit();
        }
        else if (AI_Created)
        {
            Debug.Log("Cant Create: Delete current first");
        }
    }

    void NPC_CreateInit()
    {
        switch (npc_AI_LifeForm)
        {
            // Other builds nothing and leaves AI_Created unchanged.
            case NPC_AI_MLifeForm.Other:
                Debug.Log("ERROR NOT CREATED");
                break;
            case NPC_AI_MLifeForm.Human:

               
                NPC_HumanInit();
                break;
        }
    }

    void NPC_HumanInit()
    {
        //Top Controllers
        gameObject.AddComponent<NPC_HumanAI_Controller>();
        gameObject.AddComponent<WalkerController>();
        gameObject.AddComponent<NPC_HumanSoundController>();
        npc_AudioSource = gameObject.AddComponent<AudioSource>();

        //Дебаггер для AI
         
        gameObject.AddComponent<AI_Debug>();

        //-----VOICE SETTINGS-------
        npc_AudioSource.playOnAwake = false;
        npc_AudioSource.volume = 0.7f;
        // A spatialBlend of 1 makes the voice fully 3D, so its volume depends on the distance to
        // the listener.
        npc_AudioSource.spatialBlend = 1;


        switch (npc_AI_Occupation)
        {
            // Only Townspeople adds an occupation component; the other three cases destroy
            // AI_Object and mark the AI as not created.
            case NPC_AI_MOccupation.ItsEmpty:
                Debug.Log("ERROR NOT CREATED");
                AI_Created = false;
                DestroyImmediate(AI_Object);
                break;

            case NPC_AI_MOccupation.Bandit:
                Debug.Log("ERROR NOT CREATED");
                DestroyImmediate(AI_Object);
                AI_Created = false;
                break;

            case NPC_AI_MOccupation.Cop:
                Debug.Log("ERROR NOT CREATED");
                DestroyImmediate(AI_Object);
                AI_Created = false;
                break;

            case NPC_AI_MOccupation.Townspeople:
                gameObject.AddComponent<NPC_HumanAI_Townspeople>();       
                Debug.Log("AI successfully created");
                AI_Created = true;          
                break;
        }
    }

    private void Start()
    {
        //передаем данные о том какая начинка NPC для плюс-ключа
        if (NPC_AI_EventSetDefault != null)
        {
            NPC_AI_EventSetDefault(npc_AI_LifeForm, npc_AI_Occupation, npc_AI_Behavior);
        }
    }
    
    private void Awake()
    {
       
    }
}
