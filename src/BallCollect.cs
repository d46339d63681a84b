/*
 * Lets the ball pick up gems: when its trigger meets a collider tagged collectible and a
 * GameManager exists, a gem sound plays and that GemScript is handed to GameManager.GotGem.
 */
using UnityEngine;

public class BallCollect : MonoBehaviour
{
    GameManager gm;

    // Start is called before the first frame update
    void Start()
    {
        if (GameObject.Find("GameManager") != null)
        {
            gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("collectible") && gm != null)
        {
            SoundManager.instance.PlaySFX("gem", .5f);
            gm.GotGem(collision.GetComponent<GemScript>());
        }
    }
}
