using UnityEngine;

/// <summary>
/// Marks the character's level holder; CharacterInfo finds it among its children.
/// </summary>
public class Level : MonoBehaviour
{
}
