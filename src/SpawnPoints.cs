/*
 * Returns the position of a randomly chosen inspector-assigned transform.
 */
using UnityEngine;

public class SpawnPoints : MonoBehaviour
{
    [SerializeField]
    private Transform[] points;

    public Vector3 getRandomSpawn()
    {
        return points[Random.Range(0, points.Length)].position;
    }
}
