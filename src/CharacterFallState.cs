/// <summary>
/// Lying and getting up. None is 0: the state of a character on its feet and the index that the
/// fall animation table skips. The other names are animator state names.
/// </summary>
public enum CharacterFallState
{
    None = 0,
    Fall = 1,
    FallBack = 2,
    GetUp = 3,
}
