/*
 * Runs one star. It starts dim and is counted by GameplayManager unless startAwake is set. It
 * wakes when hit by a MagicBall or touched by a MagicAura trigger, then scores, lights up and
 * begins to orbit. Its position is polar around the shared TrueCenter: starElev is the fixed
 * distance and starAngle is measured in degrees from straight up. Past -starWrapAngle the star
 * jumps to the other side, and its light shrinks once the angle leaves ±lightFadeAngle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;


public class StarBehaviour : MonoBehaviour
{
    private Transform thisTrans;
    private Rigidbody2D thisBody;
    private bool isAwake;
    private bool isMoving;
    private SpriteRenderer thisSpriteRenderer;
    [SerializeField]
    private bool startAwake;
    [SerializeField]
    private Sprite litSprite;
    [SerializeField]
    private Sprite dimSprite;

    [SerializeField]
    private Material litMaterial;
    [SerializeField]
    private Material dimMaterial;

    [SerializeField]
    private TrueCenter tCenter;
    [SerializeField]
    private Light2D thisLight;
    [SerializeField]
    private float maxLightRadius;
    [SerializeField]
    private float lightFadeAngle;

    private Vector2 centerLocation;
    private float starWrapAngle;
    private float starSpeed;
    private float starElev;
    private float starAngle;


    private void Awake()
    {
        thisTrans = gameObject.transform;
        thisBody = gameObject.GetComponent<Rigidbody2D>();
        isAwake = false;
        // Dim defaults are set in Awake so that the startAwake branch in Start can override them.
        thisLight.enabled = false;
        thisSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        thisSpriteRenderer.sprite = dimSprite;
        thisSpriteRenderer.material = dimMaterial;
    }
    void Start()
    {
        centerLocation = tCenter.GetCenterLocation();
        starWrapAngle = tCenter.GetWrapAngle();
        starSpeed = tCenter.GetSkySpeed();
        Vector2 curLocation = thisTrans.position;
        starElev = Vector2.Distance(curLocation, centerLocation);
        // Vector2.Angle is unsigned (0 to 180), so measuring from the left and subtracting 90
        // gives -90 to 90. Due left is -90, straight up is 0 and due right is 90. A point below
        // the centre gets the same angle as its mirror above it.
        starAngle = Vector2.Angle(-1 * Vector2.right, curLocation - centerLocation) - 90;
        if (startAwake)
        {
            isAwake = true;
            thisSpriteRenderer.sprite = litSprite;
            thisSpriteRenderer.material = litMaterial;
            thisLight.enabled = true;

            // Orbiting starts one fixed step later through the coroutine, the same as a woken
            // star.
            StartCoroutine(StartMoving());
        }
        else
        {
            GameplayManager.instance.IncrementStars();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        if(isMoving)
        {
            // The angle decreases over time, so stars move from the right side across the top to
            // the left.
            starAngle -= starSpeed * Time.fixedDeltaTime;
            if(starAngle < -starWrapAngle)
            {
                // With a wrap angle of 100, an angle of -101 becomes 99. The position is set
                // directly so the body jumps across instead of being swept by MovePosition.
                starAngle += 2 * starWrapAngle;
                float localRads = starAngle * Mathf.Deg2Rad;
                Vector2 localDirection = new Vector2(Mathf.Sin(localRads), Mathf.Cos(localRads));
                thisBody.position =  centerLocation + localDirection * starElev;
            }
            else
            {
                float localRads = starAngle * Mathf.Deg2Rad;
                Vector2 localDirection = new Vector2(Mathf.Sin(localRads), Mathf.Cos(localRads));
                thisBody.MovePosition(centerLocation + localDirection * starElev);
            }
            thisLight.pointLightOuterRadius = AngleToLightRadius();
        }
    }

    private float AngleToLightRadius()
    {
        // With lightFadeAngle 60 and wrapAngle 100, a star at ±80 gets fraction 0.5 and half of
        // maxLightRadius. Mathf.Lerp clamps the fraction, so inside ±60 the radius stays full and
        // at the wrap it is 0.
        float lightFracRemaining = ((Mathf.Abs(starAngle) - lightFadeAngle) / (starWrapAngle - lightFadeAngle));
        return Mathf.Lerp(maxLightRadius, 0, lightFracRemaining);
    }

    private void WakeUpStar()
    {
        ScoreCounter.instance.ScoreStarWake();
        // isAwake is set at once, so both collision and trigger paths skip any later wake and the
        // active count drops only once per star.
        isAwake = true;
        thisSpriteRenderer.sprite = litSprite;
        thisSpriteRenderer.material = litMaterial;
        thisLight.enabled = true;
        GameplayManager.instance.SubtractActiveStar();
        SFXManager.instance.PlayStarWake();
        StartCoroutine(StartMoving());
    }

    private IEnumerator StartMoving()
    {
        yield return new WaitForFixedUpdate();
        isMoving = true;
        yield return null;
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.CompareTag("MagicBall"))
        {
            if(isAwake == true)
            {
                ScoreCounter.instance.ScoreStarWhileAwake();
                SFXManager.instance.PlayStarHit();
            }
            else
            {
                // A sleeping star gives the ball a boost before waking. An awake star only scores
                // and plays the hit sound.
                col.gameObject.GetComponent<ShotBallBehaviour>().StarWakeBoost();
                WakeUpStar();
            }
            
            
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // An aura wakes the star without boosting anything, because only a ball collision reaches
        // StarWakeBoost.
        if (isAwake == false && (col.gameObject.CompareTag("MagicAura")))
        {
            WakeUpStar();
        }
    }

}
