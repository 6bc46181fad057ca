using UnityEngine;

public class KillFloorScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Destroying the ball runs its OnDestroy, which decrements the ball count and can re-enable
    /// the launcher.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.CompareTag("MagicBall"))
        {
            Destroy(col.gameObject);
            SFXManager.instance.PlayMenuClick();
        }
    }
}
