/*
 * Asset of tuning values that EnemyController reads; it can be created from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class EnemyType : ScriptableObject
{
    public float targetLockDistance;
    public float attackDuration;
    public float maxDetectionDistance;
    public float maxSpeed;
    public float jumpForce;
    public int health;
}
