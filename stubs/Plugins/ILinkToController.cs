// The game's contract with its vehicle controllers (third-party assets, stood in for by GtaStyleCarController and RMCRealisticMotorcycleController here). Declared beside the stand-ins, which must implement it; the game names it in the global namespace.
using UnityEngine;

/// <summary>
/// What the game asks of the controller that drives a vehicle: input in, state out, and the
/// resets, crash and fall handling around getting in and out.
/// </summary>
public interface ILinkToController<T>
{
    T GetOutput();

    /// <summary>Takes the gas, steering and brake inputs and the gear; a set repairNow asks for a repair.</summary>
    void SetInput(T input);

    /// <summary>Sets whether the input drives the vehicle and stops it.</summary>
    void Reset1(bool canControl);

    /// <summary>Sets whether the input drives the vehicle; stops it unless keepSpeed.</summary>
    void Reset1(bool canControl, bool keepSpeed);

    /// <summary>Releases gas, steering and brake.</summary>
    void ResetInput();

    void SetAIController(bool ai);

    /// <summary>A crash that stops the vehicle; a motorcycle falls over.</summary>
    void BigCrash();

    bool GetFall();

    void SetFall(bool fall);

    /// <summary>Stands a fallen motorcycle upright again.</summary>
    void AlignMoto();

    GameObject GetChassis();

    /// <summary>Whether a rider sits on the motorcycle.</summary>
    void SetPassIn(bool passIn);

    /// <summary>The mesh the vehicle's damage deforms, for the wreck to take.</summary>
    MeshFilter GetDeformableMeshFilter();

    /// <summary>Whether someone rides the vehicle, so that hitting a character harms it.</summary>
    bool IsCarRiding();
}
