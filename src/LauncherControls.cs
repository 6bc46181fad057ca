/*
 * Aims and fires balls. Update swings the aim angle with the arrow keys, clamped to ±maxAngle, and
 * queues a shot on Z. FixedUpdate then spawns the ball and sets its velocity on a physics step.
 * GameplayManager toggles availability while balls are alive and controllability during pause and
 * after victory. It can also queue a magic shot, which resets the moon and turns on that ball's
 * aura.
 */
using UnityEngine;

public class LauncherControls : MonoBehaviour
{
    [SerializeField]
    private GameObject ball;
    [SerializeField]
    private float maxAngle;
    [SerializeField]
    private float rotateSpeed;
    [SerializeField]
    private float launchSpeed;
    [SerializeField]
    private float launchRadius;
    private Transform thisTrans;
    /// <summary>
    /// Measured in degrees from straight up, with positive values to the right, as the sin/cos
    /// order in the direction vectors shows.
    /// </summary>
    private float curAngle;
    private bool shotAvailable;
    private bool shotQueued;
    private bool moonMagicQueued;

    [SerializeField]
    private ParticleSystem pointerParticles;
    [SerializeField]
    private Sprite openEyeSprite;
    [SerializeField]
    private Sprite closedEyeSprite;
    private SpriteRenderer thisSpriteRenderer;
    [SerializeField]
    private float maxPreviewRadius;
    private bool controllable;



    private void Awake()
    {
        thisTrans = gameObject.transform;
        thisSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        curAngle = 0;
        shotAvailable = true;
        shotQueued = false;
        controllable = true;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(controllable && shotAvailable)
        {
            float curRotate = 0;
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                curRotate--;
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                curRotate++;
            }
            // Holding both keys cancels to zero rotation. With maxAngle 60, curAngle 58,
            // rotateSpeed 90 and a 0.05 s frame with the right arrow held, the raw angle is 62.5
            // and is clamped to 60.
            float curAngleHold = curAngle + curRotate * rotateSpeed * Time.deltaTime;
            if (curAngleHold < -maxAngle)
            {
                curAngle = -maxAngle;
            }
            else if (curAngleHold > maxAngle)
            {
                curAngle = maxAngle;
            }
            else
            {
                curAngle = curAngleHold;
            }

            // The shotQueued check stops repeated presses before the next FixedUpdate from firing
            // more than once.
            if (Input.GetKeyDown(KeyCode.Z) && !shotQueued)
            {
                shotQueued = true;
            }

            // The pointer is only re-aimed while aiming is allowed, so otherwise it stays at its
            // last angle.
            OrientPointer();
        }
        
        
    }

    private void FixedUpdate()
    {
        if(shotQueued)
        {
            ShootBall();
            // The flag is cleared after the ball is spawned, so one Z press yields exactly one
            // ball.
            shotQueued = false;
        }
    }

    private void SetPointerVisible(bool isVisible)
    {
        // While a shot is available, the pointer particles play and the closed-eye sprite shows.
        // While unavailable, the particles stop and the open-eye sprite shows.
        if(isVisible)
        {
            pointerParticles.Play();
            thisSpriteRenderer.sprite = closedEyeSprite;
        }
        else
        {
            pointerParticles.Stop();
            thisSpriteRenderer.sprite = openEyeSprite;
        }
    }

    private void OrientPointer()
    {
        float angleRads = curAngle * Mathf.Deg2Rad;
        // An angle of 0 gives (0, 1), straight up, and 90 gives (1, 0), to the right.
        Vector3 direction = new Vector3(Mathf.Sin(angleRads), Mathf.Cos(angleRads), 0);
        ParticleSystem.ShapeModule emitterShape = pointerParticles.shape;
        emitterShape.rotation = new Vector3(0, 0, 90 - curAngle);
        // The preview fills the band between launchRadius and maxPreviewRadius. Its radius is half
        // the gap and its centre sits at the midpoint. With launchRadius 1 and maxPreviewRadius 5,
        // the radius is 2 and the centre is 3 units along the aim.
        float previewRadius = (maxPreviewRadius - launchRadius) / 2;
        emitterShape.radius = previewRadius;
        emitterShape.position = (previewRadius + launchRadius) * direction;

    }

    private void ShootBall()
    {
        SFXManager.instance.PlayStarHit();
        float angleRads = curAngle * Mathf.Deg2Rad;
        Vector3 direction = new Vector3(Mathf.Sin(angleRads), Mathf.Cos(angleRads), 0);
        // The ball starts launchRadius units out along the aim direction, not at the launcher's
        // centre.
        GameObject newBall = Instantiate(ball, thisTrans.position + (direction * launchRadius), Quaternion.identity);
        newBall.GetComponent<Rigidbody2D>().linearVelocity = direction * launchSpeed;
        // A queued magic shot is used up by a single ball. The moon resets to phase 0 at the
        // moment that ball is launched.
        if(moonMagicQueued)
        {
            moonMagicQueued = false;
            GameplayManager.instance.ResetMoon();
            newBall.GetComponent<ShotBallBehaviour>().SetMagicAura(true);
        }
        else
        {
            // The aura state is set explicitly both ways for each new ball.
            newBall.GetComponent<ShotBallBehaviour>().SetMagicAura(false);
        }
    }

    public void SetAvailable(bool isAvailable)
    {
        shotAvailable = isAvailable;
        // Called from GameplayManager's ball counting, so the pointer shows only while no ball is
        // alive.
        SetPointerVisible(isAvailable);
    }

    public void SetControllable(bool isControllable)
    {
        controllable = isControllable;
    }

    public void QueueMagic()
    {
        moonMagicQueued = true;
    }
}
