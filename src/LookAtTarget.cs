/*
 * In each late update, the object copies the rotation of a target, by default the main camera's
 * transform, so it faces the same way the camera does.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour {
    [SerializeField]
    private Transform m_TargetTF;
    private Transform m_TF;

    void Awake() {
        m_TF = transform;
    }
    
    void LateUpdate() {
        if (m_TargetTF == null) {
            m_TargetTF = CameraUtillity.GetMainCamera().transform;
        }
        if (m_TargetTF == null) {
            return;
        }

        m_TF.rotation = m_TargetTF.rotation;
    }
}
