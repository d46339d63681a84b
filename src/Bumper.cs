/*
 * Works as a bumper. On any collision its sprite switches to the bumping sprite for 0.1 seconds,
 * and the other body gets a push opposite to the relative velocity, scaled by force. The push also
 * gets a random extra of up to force on each axis, and each axis is clamped to ±maxForce.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bumper : MonoBehaviour
{
    public Sprite bumping;
    Sprite defaultSprite;
    public float force;
    public float maxForce;
    SpriteRenderer sr;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        defaultSprite = sr.sprite;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        StartCoroutine(Bump());

        //push back
        float fx = Random.Range(0, force);
        float fy = Random.Range(0, force);
        // Take force 2 and relative velocity (3, 0). Then x is −6 plus a random 0 to 2, so between
        // −6 and −4, and y is 0 to 2, all before clamping.
        Vector2 pushForce = new Vector2(-collision.relativeVelocity.x * force + fx, -collision.relativeVelocity.y * force + fy);

        if(pushForce.x > maxForce)
        {
            pushForce.x = maxForce;
        }else if(pushForce.x < -maxForce)
        {
            pushForce.x = -maxForce;
        }

        if (pushForce.y > maxForce)
        {
            pushForce.y = maxForce;
        }
        else if (pushForce.y < -maxForce)
        {
            pushForce.y = -maxForce;
        }


        collision.rigidbody.AddForce(pushForce);
    }

    IEnumerator Bump()
    {
        sr.sprite = bumping;
        yield return new WaitForSeconds(.1f);
        sr.sprite = defaultSprite;

        yield return null;
    }
}
