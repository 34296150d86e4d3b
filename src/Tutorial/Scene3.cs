/*
 * Plays the cutscene where the player asks the cop for his car. OnStart teleports the player, arms
 * the cop and, on the next frame, removes the cop car's marker. The dialog methods show localized
 * lines in order and set flags that Update uses to turn the cop: toward the player after Dialog1,
 * then toward CarForDialog6 after Dialog6. Dialog7 stops the turning and sets the flag
 * IsDialog7Active returns.
 */
using PrilaVan;
using UnityEngine;
using System.Collections;

namespace Tutorial
{
  public class Scene3 : AbstractCutscene
  {
    [SerializeField]
    private Transform PlayerPosition;
    [SerializeField]
    private IObjectForWaypoint m_Cop;
    [SerializeField]
    private IObjectForWaypoint m_CopCar;
    [SerializeField]
    private Transform CarForDialog6;
    private Transform CopTF;
    private bool IsTalking;

    private bool IsDialog1;
    private bool IsDialog6;
    private bool IsDialog7;

    private float m_CopRotationSpeed = 3f;

    [SerializeField]
    private AnimationInfo Scratch;

    protected override void OnStart()
    {
      PlayerHelper.TeleportForCutscene(PlayerPosition, true, 20f);
      CharacterHelper.GiveCharacterWeapon(m_Cop.Get(), WeaponsKinds.G_17, true);
      CharacterHelper.GiveCharacterWeapon(m_Cop.Get(), WeaponsKinds.G_17, true);

      StartCoroutine(FrameDelay());
      // CopTF is read only in Update while a dialog flag is set, so the dialogs must come after
      // OnStart.
      CopTF = m_Cop.Get().transform;
    }

    IEnumerator FrameDelay()
    {
      yield return null;
      m_CopCar.Get().GetComponentInChildren<CarDetails>().Marker = false;
    }

    public bool Talking()
    {
      return IsTalking;
    }

    public void Dialog1(string bubblename)
    {
      IsDialog1 = true;
      ShowDialog(StaticData.RUL ?
        "фууух, это было близко…. так чего тебе надо?" : "Phew, it was close... So, what do you want?", 3f, bubblename);
    }

    public void Dialog2(string bubblename)
    {
      // Clearing IsDialog1 ends the turn toward the player started by Dialog1.
      IsDialog1 = false;
      ShowDialog(StaticData.RUL ? "мне нужна твоя машина" : "I need a car", 3f, bubblename);
    }

    public void Dialog3(string bubblename)
    {
      ShowDialog(StaticData.RUL ? "чтобы уехать в лес и спасти мир" : "to go to the forest and save the world", 3f, bubblename);
    }

    public void Dialog4(string bubblename)
    {
      ShowDialog(StaticData.RUL ? "так сказала Сова" : "Thus said an owl", 3f, bubblename);
    }

    public void Dialog5()
    {
      CharacterHelper.PlayAnim(m_Cop.Get().GetComponent<AnimatorWrapper>(), Scratch);
    }

    public void Dialog6(string bubblename)
    {
      IsDialog6 = true;
      ShowDialog(StaticData.RUL ?
        "ну раз такое важное дело, бери конечно..." : "If it is so important you can take...", 3f, bubblename);
    }

    public void Dialog6_1(string bubblename)
    {
      ShowDialog(StaticData.RUL ? "вот ту" : "this one", 3f, bubblename);
    }

    public void Dialog7(string bubblename)
    {
      IsDialog6 = false;
      IsDialog7 = true;
      ShowDialog(StaticData.RUL ? "ну ок" : "Okay", 2f, bubblename);
    }

    public bool IsDialog7Active()
    {
      return IsDialog7;
    }

    public void EndScene3()
    {
      
    }

    void Update()
    {
      // IsDialog1 takes precedence; Dialog2 clears it and Dialog7 clears IsDialog6, so each turn
      // lasts only between those calls.
      if (IsDialog1)
      {
        // Slerp with t = deltaTime × 3 eases rather than snaps: at 60 frames per second t is about
        // 0.05, closing roughly 5% of the remaining angle each frame.
        CopTF.rotation = Quaternion.Slerp(
          CopTF.rotation, 
          Quaternion.LookRotation(MonoSingleton<PlayerController>.I.PlayerTarget.TF.position - CopTF.position, CopTF.up),
          Time.deltaTime * m_CopRotationSpeed);
      }
      else if (IsDialog6)
      {
        CopTF.rotation = Quaternion.Slerp(
          CopTF.rotation, 
          Quaternion.LookRotation(CarForDialog6.position - CopTF.position, CopTF.up),
          Time.deltaTime * m_CopRotationSpeed);
      }
    }
  }
}
