/*
 * Marks a stacked bear's collider, so darts make it swerve instead of sleep.
 */
using UnityEngine;

public class EnemyColliderStack : EnemyCollider
{
}
