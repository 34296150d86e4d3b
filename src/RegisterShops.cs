/*
 * Scene singleton with no members beyond those of MonoSingleton.
 */
using UnityEngine;

public class RegisterShops : MonoSingleton<RegisterShops>
{}
