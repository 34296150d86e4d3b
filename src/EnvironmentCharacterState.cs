/// <summary>
/// Where the character is; indexes ThirdPersonCharacter's main states, so Ground is 0.
/// </summary>
public enum EnvironmentCharacterState
{
    Ground = 0,
}
