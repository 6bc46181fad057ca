/*
 * Advances moon phases on ball hits. Each MagicBall collision moves one phase forward, scores, and
 * gives that ball a boost. Reaching FULL_PHASE queues a magic shot on the launcher and starts the
 * particles. The moon stays full until Reset, which the launcher triggers when it fires that magic
 * ball.
 */
using UnityEngine;

public class MoonBehaviour : MonoBehaviour
{

    int curPhase;
    private int FULL_PHASE = 4;
    private SpriteRenderer thisRenderer;
    [SerializeField]
    private Sprite[] phaseSprites;
    private ParticleSystem thisParticles;

    // Start is called before the first frame update
    void Start()
    {
        curPhase = 0;
        thisRenderer = gameObject.GetComponent<SpriteRenderer>();
        thisParticles = gameObject.GetComponent<ParticleSystem>();
        UpdateSprite(curPhase);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.CompareTag("MagicBall"))
        {
            ShotBallBehaviour curBehaviour = col.gameObject.GetComponent<ShotBallBehaviour>();
            CyclePhase();
            curBehaviour.StarWakeBoost();
        }
    }

    private void CyclePhase()
    {
        curPhase++;
        // The phase is clamped at full, so later hits stay at 4 but repeat FullEffect each time,
        // scoring full points and queueing magic again. From phase 0, hits one to three score a
        // phase change, and the fourth and later hits score full.
        if(curPhase >= FULL_PHASE)
        {
            curPhase = FULL_PHASE;
            FullEffect();
        }
        else
        {
            NotFullChange();
        }
        UpdateSprite(curPhase);
    }

    private void NotFullChange()
    {
        ScoreCounter.instance.ScoreMoonChangePhase();
        SFXManager.instance.PlayStarWake();
    }

    private void FullEffect()
    {
        GameplayManager.instance.QueueMoonMagicBall();
        ScoreCounter.instance.ScoreMoonFull();
        SFXManager.instance.PlayStarWake();
    }
    
    private void UpdateSprite(int phaseVal)
    {
        thisRenderer.sprite = phaseSprites[phaseVal];
        // Particles play only while the moon is full and stop again on Reset.
        if(phaseVal == FULL_PHASE)
        {
            thisParticles.Play();
        }
        else
        {
            thisParticles.Stop();
        }
    }

    public void Reset()
    {
        curPhase = 0;
        UpdateSprite(curPhase);
    }
}
