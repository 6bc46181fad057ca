/*
 * Drives one launched ball. It registers with GameplayManager in Start and unregisters in
 * OnDestroy, which is what blocks and frees the launcher. Each physics step destroys it beyond 20
 * units from the world origin and applies quadratic drag above terminalVelocity. Stars and the
 * moon call StarWakeBoost for a delayed push along its motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShotBallBehaviour : MonoBehaviour
{
    private Transform thisTrans;
    private Rigidbody2D thisBody;
    [SerializeField]
    private AuraBehaviour magicAura;

    [SerializeField]
    private float wakeBoostStrength;
    [SerializeField]
    private float terminalVelocity;
    [SerializeField]
    private float dragScale;


    private void OnDestroy()
    {
        GameplayManager.instance.DecrementBalls();
    }


    // Start is called before the first frame update
    void Start()
    {
        GameplayManager.instance.IncrementBalls();
        thisTrans = gameObject.transform;
        thisBody = gameObject.GetComponent<Rigidbody2D>();

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        // Distance is measured from the world origin, not from the launcher.
        if(thisTrans.position.magnitude > 20)
        {
            Destroy(gameObject);
        }
        Vector2 curVelocity = thisBody.linearVelocity;
        if (curVelocity.magnitude > terminalVelocity)
        {
            // Drag grows with the square of the excess speed. With terminalVelocity 10, speed 12
            // and dragScale 0.1, the impulse is -0.4 along the velocity.
            float dragStrength = -1 * dragScale * Mathf.Pow((curVelocity.magnitude - terminalVelocity), 2);

            thisBody.AddForce(curVelocity.normalized * dragStrength, ForceMode2D.Impulse);
        }
    }

    public void StarWakeBoost()
    {
        StartCoroutine(StarWakeBoostRoutine());
    }

    private IEnumerator StarWakeBoostRoutine()
    {
        // Waiting for the next fixed update means the boost uses the velocity after the bounce,
        // not before it.
        yield return new WaitForFixedUpdate();
        // A zero velocity normalizes to zero, so a stopped ball gets no boost.
        thisBody.AddForce(thisBody.linearVelocity.normalized *  wakeBoostStrength, ForceMode2D.Impulse);
        yield return null;
    }

    public void SetMagicAura(bool isOn)
    {
        if(isOn)
        {
            magicAura.TurnOn();
        }
        else
        {
            magicAura.TurnOff();
        }
    }
}
