/*
 * Caches, once at type initialization, how many values each of eight character and movement enums
 * declares, so callers can size arrays or loops without calling Enum.GetValues each time.
 */
using UnityEngine;

public class CharCountEnums
{
    /// <summary>
    /// Each count is the length of the Enum.GetValues array, one entry per declared member and not
    /// the largest value, so an enum with values 0, 1 and 5 still gives 3.
    /// </summary>
    public static readonly System.Int32 CountEnvironmentStates = System.Enum.GetValues(typeof(EnvironmentCharacterState)).Length;
    public static readonly System.Int32 CountCharacterMoveStates = System.Enum.GetValues(typeof(CharacterMoveState)).Length;
    public static readonly System.Int32 CountCharacterGroundStates = System.Enum.GetValues(typeof(CharacterGroundState)).Length;
    public static readonly System.Int32 CountCharacterMoveTypes = System.Enum.GetValues(typeof(CharacterMoveType)).Length;
    public static readonly System.Int32 CountCharacterFallStates = System.Enum.GetValues(typeof(CharacterFallState)).Length;
    public static readonly System.Int32 CountCharacterFightStates = System.Enum.GetValues(typeof(CharacterFightState)).Length;
    public static readonly System.Int32 CountTypeLinearMove = System.Enum.GetValues(typeof(TypeLinearMove)).Length;
    public static readonly System.Int32 CountCharacerAirState = System.Enum.GetValues(typeof(CharacterAirState)).Length;
}
