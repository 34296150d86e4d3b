using UnityEngine;

/// <summary>
/// A building the player enters: its prompt text and icon, and opening it on a section.
/// </summary>
public interface IBuildingInteractive
{
    string WelcomeMessage { get; }

    Sprite Icon { get; }

    void ActiveByID(int ID);
}
