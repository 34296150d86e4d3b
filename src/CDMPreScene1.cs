using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Intro cutscene: a creeper walks up, flashes and explodes, and the player is thrown down and gets
/// up.
/// </summary>
public class CDMPreScene1 : AbstractCutscene
{
    [SerializeField]
    private Transform m_PlayerPos;
    [SerializeField]
    private Transform m_CreeperPos;
    [SerializeField]
    private Transform m_NewPlayerPos;
    [SerializeField]
    private Transform m_Creeper;
    [SerializeField]
    private GameObject m_CreeperJoke;

    [SerializeField]
    private AudioClip m_AudioClip;

    // Аниматор крипера
    private Animator m_CreeperAnimator;
    // Информация о жизненном состоянии крипера(мигание)
    McLifeInfo m_CreeperMCInfo;

    protected override void OnStart()
    {
        // Неуязвимость игрока
        Player.Info.LifeControl.Immortal = true;
        // Хватаем аниматор у крипера
        m_CreeperAnimator = m_Creeper.GetComponent<Animator>();
        // Both components are fetched before MovingCreeper uses them. DELAY1_OnEnd stops the
        // flashing before the creeper object is destroyed.
        m_CreeperMCInfo = m_Creeper.GetComponent<McLifeInfo>();

        MovingCreeper();
        MusicController.Play(m_AudioClip, false, true);

        PlayerHelper.TeleportForCutscene(m_PlayerPos, true, 20f);
    }

    protected override void EndSettings()
    {
        // Опускаем неуязвимость игрока
        Player.Info.LifeControl.Immortal = false;
        // Уборка паузы
        MonoSingleton<CutsceneControl>.I.PrepareToGameScene();
    }

    // При пропуске скипа делаем надо поставить игрока в вертикальное положение
    protected override void SkipSettings()
    {
        // A skip can come after BANG1 has set the fall state, so the player is stood up
        // explicitly.
        Player.Info.MoveControl.SetFallState(CharacterFallState.GetUp);
    }

    // Бина анимация - движение крипера
    void MovingCreeper()
    {
        m_CreeperAnimator.SetBool(McLifeInfo.McAnim.mc_move, true);
        StartCoroutine(CreeperToPoint());
    }
    IEnumerator CreeperToPoint()
    {
        Vector3 _start = m_Creeper.position;
        Vector3 _end = m_CreeperPos.position;
        float _timer = 0f;
        // The timer grows by 0.3 per second, so the walk takes about 3.3 s whatever the distance.
        float _speed = 0.3f;

        // The creeper faces its destination once, before it starts moving.
        m_Creeper.rotation = Quaternion.LookRotation(_end - _start);

        while (_timer < 1f)
        {
            _timer += TimeManager.TimeDeltaTime * _speed;
            // Clamped so the last step lands exactly on _end.
            if (_timer > 1f) _timer = 1f;
            m_Creeper.position = Vector3.Lerp(_start, _end, _timer);
            yield return null;
        }

        m_CreeperMCInfo.StartFlashing();
        m_CreeperAnimator.SetBool(McLifeInfo.McAnim.mc_move, false);
    }

    /*Cutscene functions*/

    public void Dialog1_OnEnd()
    {
        ShowDialog(StaticData.RUL ? "Ого! Что это было?" : "Wow! What happened?", 3f, "pl");
    }

    public void DELAY1_OnEnd() 
    {
        // Запускаем остановку в мигании
        m_CreeperMCInfo.StopFlashing();
        // Вызываем взрыв
        MonoSingleton<McEffectCtrl>.I.InitExlosion(m_CreeperPos, McEffectCtrl.ExplosionType.Creeper);
        // Уничтожаем объект крипера
        Destroy(m_Creeper.gameObject);
    }

    public void BANG1_OnEnd() 
    {
        // Телепорт игрока на новую позицию
        PlayerHelper.TeleportForCutscene(m_NewPlayerPos);
        // Вызываем АНИМАЦИЮ ПАДЕНИЯ
        Player.Info.MoveControl.SetFallState(CharacterFallState.Fall);
        // Активируем крипера на полу, в виде джойка
        m_CreeperJoke.SetActive(true);
    }

    public void MOVEUP_OnEnd()
    {
        // Перемещение в вертикальный режим
        Player.Info.MoveControl.SetFallState(CharacterFallState.GetUp);
    }

    public void EndCutScene_OnEnd()
    {

    }
}
