/// <summary>
/// Unarmed fight animations; the names are animator state names. Fight is the stance entered in
/// the Fight ground state and when fists are taken.
/// </summary>
public enum CharacterFightState
{
    Fight = 0,
}
