using UnityEngine;

/// <summary>
/// Marks the character's experience holder; CharacterInfo finds it among its children.
/// </summary>
public class ExpThing : MonoBehaviour
{
}
