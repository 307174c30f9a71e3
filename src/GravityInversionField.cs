/*
 * Each physics step, pushes every rigidbody within 1 unit upward against gravity. Players and
 * enemies in range also get a particle effect attached to them, and the field's sound plays when
 * it is not already playing. Start must assign the clip before FixedUpdate can play it.
 */
using UnityEngine;

public class GravityInversionField : MonoBehaviour
{
    [SerializeField]
    ParticleSystem playerParticleFX;
    [SerializeField]
    AudioClip inversionFieldSoundFX;
    AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = inversionFieldSoundFX;
    }

    private void FixedUpdate()
    {

        var hitColliders = Physics.OverlapSphere(this.transform.position, 1f);

        foreach (var hitCollider in hitColliders)
        {
            var rb = hitCollider.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // The force is twice gravity, reversed. Example: with gravity (0, -9.81, 0) and
                // mass 1, the push is 19.62 upward, a net upward acceleration of 9.81; heavier
                // bodies lift more slowly.
                rb.AddForce(Physics.gravity * -2, ForceMode.Force);
                if (hitCollider.gameObject.tag == "Player" || hitCollider.gameObject.tag == "Enemy")
                {
                    // A new particle system is spawned for each player or enemy on every physics
                    // step it stays in range, and each one is parented so it follows that body.
                    ParticleSystem temporalPS = Instantiate(playerParticleFX, rb.transform.position, Quaternion.identity);
                    temporalPS.transform.parent = rb.transform;
                    if (!audioSource.isPlaying)
                    {
                        audioSource.Play();
                    }
                }
            }

        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
