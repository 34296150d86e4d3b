/*
 * Passes its four serialized sensitivity values to LookSensitivity.Init once per run, then removes
 * itself. A static flag makes any later instance skip the init and only destroy itself.
 */
using UnityEngine;

public class Sensitivity : MonoBehaviour
{

    [SerializeField]
    private FloatValue lookSensitivityX;
    [SerializeField]
    private FloatValue lookSensitivityY;

    [SerializeField]
    private FloatValue lookAttackSensitivityX;

    [SerializeField]
    private FloatValue lookAttackSensitivityY;

    /// <summary>
    /// Static flag, so it is shared by all instances for the whole run.
    /// </summary>
    static bool m_IsInit;

    private void Awake()
    {
        InitSensitivity();
        // The component only exists to deliver its references, so it removes itself right after.
        Destroy(this);
    }

    private void InitSensitivity()
    {
        if (m_IsInit)
            return;
        LookSensitivity.Init
            ( 
                          lookSensitivityX
                        , lookSensitivityY
                        , lookAttackSensitivityX
                        , lookAttackSensitivityY
            );
        m_IsInit = true;
    }
}
