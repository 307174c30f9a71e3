/*
 * Spawns one enemy when the player is within range and connects the new enemy's events to the
 * gravity inverter, score and timer. Start schedules the first attempt, and out-of-range attempts
 * reschedule themselves. After that, each spawned enemy's OnDestroy triggers the next call. If no
 * player was found, SpawnEnemy does nothing and schedules nothing further.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField]
    GameObject enemy;
    [SerializeField]
    ParticleSystem spawnFX;
    [SerializeField]
    float maxSpawnDistance = 10f;
    [SerializeField]
    GravityInverter gravityInverter;
    [SerializeField]
    ScoreCalculator scoreCalculator;
    [SerializeField]
    Timer timer;
    [SerializeField]
    AudioClip spawnSound;

    EnemyController enemyController;
    GameObject player;

    void Start()
    {
      player = GameObject.FindWithTag("Player");
      Invoke("SpawnEnemy", UnityEngine.Random.Range(0.1f,1f));
    }

    void Update()
    {
        
    }

    public void SpawnEnemy()
    {
        if (player != null) {
            // The player must be within maxSpawnDistance of the spawner itself, for example within
            // 10 units by default.
            if (Vector3.Distance(player.transform.position, transform.position) <= maxSpawnDistance) {
                GameObject g = Instantiate(enemy, transform.position, transform.rotation);
                g.GetComponent<EnemyController>().spawner = this;
                AudioSource.PlayClipAtPoint(spawnSound, transform.position);
                // The lock events feed GravityInverter's counter, and onDeathAddTime calls
                // Timer.AddTime once per destroyed enemy.
                g.GetComponent<EnemyController>().targetLockAcquiredEvent.AddListener(gravityInverter.GetComponent<GravityInverter>().AddTargetLock);
                g.GetComponent<EnemyController>().targetLockLostEvent.AddListener(gravityInverter.GetComponent<GravityInverter>().RemoveTargetLock);
                g.GetComponent<EnemyController>().addScore.AddListener(scoreCalculator.GetComponent<ScoreCalculator>().UpdateScore);
                g.GetComponent<EnemyController>().onDeathAddTime.AddListener(timer.GetComponent<Timer>().AddTime);
                Instantiate(spawnFX, transform.position, Quaternion.identity);
            }
            else
            {
                Invoke("SpawnEnemy", UnityEngine.Random.Range(0.1f,1f));
            }
        }
    }
}
