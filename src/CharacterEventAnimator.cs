/// <summary>
/// Ids that the character's animator state events send through AnimatorWrapper.
/// VisualGetInCar.VehicleForceOut sends 5 for VehicleGetOut.
/// </summary>
public enum CharacterEventAnimator
{
    FallState = 1,
    GetUp = 2,
    VehicleGetOut = 5,
}
