/*
 * Walks an enemy toward the Player-tagged object, locks on when close, then jumps repeatedly until
 * the target moves away. Start launches the Moving and LookAtPlayer coroutines. Moving hands off
 * to Jump and schedules CheckCanContinueMovement. That check clears hasTarget when the target is
 * gone, and Jump then restarts Moving. Lock-acquired and lock-lost events are raised in pairs,
 * damage raises score events, and destruction asks the spawner for a replacement and fires
 * onDeathAddTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Marked Serializable so this int-carrying event can be assigned in the Inspector; EnemySpawner
/// attaches ScoreCalculator.UpdateScore to it.
/// </summary>
[System.Serializable]
public class addScoreIntEvent : UnityEvent<int>
{
}

public class EnemyController : MonoBehaviour
{
    [SerializeField]
    EnemyType enemyType;
    [SerializeField]
    CharacterAnimator characterAnimator;
    [SerializeField]
    Slider healthBar;
    [SerializeField]
    Renderer meshRenderer;

    GameObject playerRef;
    Color enemyDefaultColor;
    public GameObject gravityInversionField;
    /// <summary>
    /// This default stays only if Start finds no Rigidbody or player; otherwise it is replaced by
    /// enemyType.health.
    /// </summary>
    int health = 3;

    bool hasTarget;
    Rigidbody rb;
    Coroutine currentBehavior;

    public UnityEvent targetLockAcquiredEvent;
    public UnityEvent targetLockLostEvent;
    public UnityEvent onDeathAddTime;

    public EnemySpawner spawner;

    public addScoreIntEvent addScore;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Finds the first object tagged "Player". If there is none, no behaviour coroutine starts.
        playerRef = GameObject.FindWithTag("Player");
        if (rb != null && playerRef != null)
        {
            this.health = enemyType.health;
            currentBehavior = StartCoroutine(Moving());
            StartCoroutine(LookAtPlayer());
        }
        
        if(meshRenderer != null)
        {
            enemyDefaultColor = meshRenderer.material.color;
        }
    }
    private void FixedUpdate()
    {
        
    }

    void Update()
    {
        
    }

    IEnumerator LookAtPlayer()
    {
        while (true)
        {
            Vector3 targetDirection = playerRef.transform.position - rb.transform.position;
            Quaternion targetRotation = Quaternion.LookRotation(new Vector3(targetDirection.x, 0, targetDirection.z), Vector3.up);
            rb.MoveRotation(targetRotation);
            yield return null;
        }
    }

    IEnumerator Moving()
    {
        // The enemy walks only between the two distances. Example with detection 10 and lock 2: at
        // distance 12 it stands, at 5 it walks forward, at 1.5 it locks on.
        while(!hasTarget)
        {
            characterAnimator.RaiseHands(false);
            float distanceToTarget = Vector3.Distance(playerRef.transform.position, rb.transform.position);
            characterAnimator.ToggleIsMoving(distanceToTarget < enemyType.maxDetectionDistance);
            if (distanceToTarget < enemyType.maxDetectionDistance)
            {
                if (enemyType.targetLockDistance < distanceToTarget)
                {
                    // This moves along the facing that LookAtPlayer keeps flattened toward the
                    // player, at maxSpeed units per second.
                    Vector3 movement = rb.transform.forward * enemyType.maxSpeed * Time.deltaTime;
                    rb.MovePosition(transform.position + movement);
                }
                else
                {
                    hasTarget = true;
                }
            }

            yield return null;
        }

        targetLockAcquiredEvent.Invoke();
        currentBehavior = StartCoroutine(Jump());
        // CheckCanContinueMovement is found by name after attackDuration seconds, and it decides
        // whether Jump's loop continues.
        Invoke("CheckCanContinueMovement", enemyType.attackDuration);
    }

    IEnumerator Jump()
    {
        while(hasTarget)
        {
            characterAnimator.ToggleIsMoving(false);
            characterAnimator.RaiseHands(true);
            // Anything within 0.5 units that is not tagged Enemy counts as ground, so the upward
            // impulse is applied at most once per second of scaled time.
            Collider[] hitColliders = Physics.OverlapSphere(rb.transform.position, 0.5f);
            bool isOnFloor = false;

            foreach (var hitCollider in hitColliders)
            {
                if (hitCollider.gameObject != null && hitCollider.gameObject.tag != "Enemy")
                {
                    isOnFloor = true;
                    break;
                }
            }

            if (isOnFloor)
            {
                rb.AddForce(Vector3.up * enemyType.jumpForce, ForceMode.Impulse);
            }
            yield return new WaitForSeconds(1f);
        }

        // Control reaches this line only after CheckCanContinueMovement has cleared hasTarget, so
        // the approach resumes.
        currentBehavior = StartCoroutine(Moving());
    }

    public void UpdateHealth(int damage = 1)
    {
        health -= damage;
        // Example: with damage 1 taking health from 3 to 2, the score is |3-2|+10 = 11.
        addScore.Invoke(Mathf.Abs(enemyType.health - health) + (10 * damage));
        UpdateHealthBar();
        if (health <= 0)
        {
            characterAnimator.DetachAllLimbs();
            characterAnimator.RaiseHands(false);
            // Unparents the children so they are not destroyed together with this object below.
            transform.DetachChildren();
            addScore.Invoke(100);
            Destroy(healthBar.gameObject);
            Destroy(this.gameObject);
        }
        else
        {
            characterAnimator.TakeHit();
        }
    }

    void UpdateHealthBar()
    {
        // Example: health 2 of 3 gives 0.667, so the bar shows two thirds and each colour channel
        // is darkened to two thirds.
        float percentage = (float)health/enemyType.health;
        healthBar.value = percentage;
        meshRenderer.material.color = new Color(enemyDefaultColor.r * percentage, enemyDefaultColor.g * percentage, enemyDefaultColor.b * percentage);
    }

    void CheckCanContinueMovement()
    {
        float distanceToTarget = Vector3.Distance(playerRef.transform.position, rb.transform.position);
        // Lost always fires first and acquired fires again only if the target is still in range,
        // so each check leaves a listener's count balanced.
        targetLockLostEvent.Invoke();
        if (distanceToTarget < enemyType.targetLockDistance)
        {
            targetLockAcquiredEvent.Invoke();
            Invoke("CheckCanContinueMovement", enemyType.attackDuration);
        }
        else
        {
            hasTarget = false;
        }
        
    }

    void OnDestroy()
    {
        // Balances the last acquired event when the enemy is destroyed while still locked on.
        if(hasTarget)
        {
            targetLockLostEvent.Invoke();
        }
        if ( spawner != null)
        {
            // Keeps the spawner's cycle going: a replacement is requested 1 to 3 seconds after
            // each enemy is destroyed.
            spawner.Invoke("SpawnEnemy", UnityEngine.Random.Range(1f,3f));
        }
        else
        {
            Debug.Log("No spawner");
        }
        onDeathAddTime.Invoke();
    }
}
