using UnityEngine;

// Official name: AutoAddScriptForAnimState
public class AutoAddScriptForAnimState : MonoBehaviour
{
    private Animator anim;
}
