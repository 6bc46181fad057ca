/*
 * Plays the ball-hit sound each time an object tagged MagicBall collides with this object.
 */
using UnityEngine;

public class BoundBehaviour : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.CompareTag("MagicBall"))
        {
            SFXManager.instance.PlayBallHit();
        }
    }
}
