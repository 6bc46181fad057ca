/*
 * Controls a glow effect made of a trigger collider and a particle system. Awake switches it off,
 * and ShotBallBehaviour.SetMagicAura turns it on or off for each launched ball.
 */
using UnityEngine;

public class AuraBehaviour : MonoBehaviour
{

    private SpriteRenderer thisSpriteRenderer;
    private CircleCollider2D thisTrigger;
    private bool auraOn;
    private ParticleSystem thisParticles;

    private void Awake()
    {
        thisSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        thisTrigger = gameObject.GetComponent<CircleCollider2D>();
        thisParticles = gameObject.GetComponent<ParticleSystem>();
        // Calling TurnOff in Awake means every aura begins disabled, with its sprite hidden,
        // before any ball can turn it on.
        TurnOff();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void TurnOn()
    {
        auraOn = true;
        // TurnOn enables only the trigger and the particles. The sprite renderer is touched only
        // by TurnOff, which hides it.
        thisTrigger.enabled = true;
        thisParticles.Play();
    }

    public void TurnOff()
    {
        auraOn = false;
        thisSpriteRenderer.enabled = false;
        thisTrigger.enabled = false;
        thisParticles.Stop();
    }

    public bool IsOn()
    {
        return auraOn;
    }

}
