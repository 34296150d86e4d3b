// Stand-in for the third-party motorcycle controller asset RMCRealisticMotorcycleController; not its code: the bike is moved by the input it is given (see InputDrivenVehicle).
using UnityEngine;

/// <summary>
/// A motorcycle: a big crash makes it fall, and a fallen bike does not drive until it is set
/// upright (AlignMoto) or its fall is cleared. It counts as ridden while a rider sits on it.
/// </summary>
public class RMCRealisticMotorcycleController : InputDrivenVehicle
{
    bool fall;

    protected override bool Drivable { get { return !fall; } }

    public override void BigCrash()
    {
        base.BigCrash();
        fall = true;
    }

    public override bool GetFall()
    {
        return fall;
    }

    public override void SetFall(bool fall)
    {
        this.fall = fall;
    }

    public override void AlignMoto()
    {
        transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
        fall = false;
    }
}
