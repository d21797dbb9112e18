using UnityEngine;

/// <summary>
/// Weapon slot button of the old HUD layout.
/// </summary>
public class WeaponButton : MonoBehaviour
{
}
