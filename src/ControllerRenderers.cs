/*
 * Keeps the distance culler's target on the active camera. Start builds a binding from the
 * DisableRenderOnDistance and CameraSwitcher singletons and binds it, and OnDestroy unbinds it.
 * While bound, a Change event that reports a new active camera sets the culler's Target to that
 * camera's Pivot. Binding also sets it once right away, so the target is correct before any switch
 * happens.
 */
using UnityEngine;
using OptimizeOnDistance;

public class ControllerRenderers : MonoBehaviour 
{
    private IBind m_BindDisableRenderersVsCamera;
    private void Start()
    {
        m_BindDisableRenderersVsCamera = new BindDisableRenderersVsCamera(MonoSingleton<DisableRenderOnDistance>.I, MonoSingleton<CameraSwitcher>.I);
        m_BindDisableRenderersVsCamera.Bind( true );
    }
    
    private void OnDestroy()
    {
        m_BindDisableRenderersVsCamera.Bind( false );
    }
    
    private class BindDisableRenderersVsCamera : BindBase 
    {
        private DisableRenderOnDistance m_Disable;
        private CameraSwitcher m_Switcher;

        public BindDisableRenderersVsCamera(DisableRenderOnDistance disable, CameraSwitcher switcher) 
        {
            m_Disable = disable;
            m_Switcher = switcher;
            
            this.CheckIsNull<DisableRenderOnDistance>( m_Disable );
            this.CheckIsNull<CameraSwitcher>( m_Switcher );
        }

        private void OnChange(CameraSwitcher swither, CameraSwitcher.Args args)
        {
            if (args.ChangeCurrentActiveCamera)
            {
                Set();
            }
        }

        private void Set()
        {
            m_Disable.Target = m_Switcher.GetCurrentActiveCamera().Pivot;
        }

        protected override void InnerBind(bool state)
        {
            // Removing the handler first leaves at most one subscription when binding is repeated,
            // and leaves none when state is false.
            m_Switcher.Change -= OnChange;
            
            if (state)
            {
                m_Switcher.Change += OnChange; 
                Set();
            }
        }
    }
}
