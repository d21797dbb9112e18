/*
 * Exposes a static, writable platform name that defaults to iOS.
 */
using UnityEngine;
public class GamePlatform : MonoBehaviour
{
	public static string app_platform = "iOS";
}
