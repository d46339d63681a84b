/*
 * Moves a golf ball through the parent object's Rigidbody2D, since this script sits on a child of
 * the ball. Update saves the velocity and scales the parent by altitude. FixedUpdate stops a
 * nearly still ball and asks GameManager to check strokes once per shot. Triggers handle the hole,
 * slopes that start a jump, water and ice. Wall hits reflect the saved velocity. JustShotF must
 * run on every shot: it stores the return point used after water and blocks the stop test for two
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallScript : MonoBehaviour
{
    GameManager gm;
    private Rigidbody2D rb;
    private bool justShot;
    private bool checkGM;
    private Vector3 lastFrameVelocity;
    Vector3 lastPos;
    public float altitude;
    CircleCollider2D collide;

    // Start is called before the first frame update
    void Start()
    {
        if (GameObject.Find("GameManager") != null)
        {
            gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        rb = transform.parent.GetComponent<Rigidbody2D>();
        collide = GetComponent<CircleCollider2D>();

    }

    // Update is called once per frame
    void Update()
    {
        // FixedUpdate and the collision callbacks compare against this value, so it still holds
        // the velocity from before the next physics step changes it.
        lastFrameVelocity = rb.velocity;

        // Altitude 0 gives scale 1 and altitude 5 gives 1.5, so a ball in the air looks larger.
        float newSize = 1f + (altitude / 10f);
        transform.parent.localScale = new Vector3(newSize, newSize, 1f);
    }

    private void FixedUpdate()
    {
        // The ball counts as stopped when its speed changed by less than 0.005 since Update and it
        // moves slower than 0.04. During the two seconds after a shot, justShot blocks this test.
        if (Vector2.Distance(lastFrameVelocity, rb.velocity) < 0.005f && Vector2.Distance(rb.velocity, Vector2.zero) < 0.04f && !justShot)
        {
            rb.velocity = Vector2.zero;

            // Strokes are checked only once per shot, until JustShotF is called again, and only where a
            // GameManager counts them (not in the editor's play mode).
            if (!checkGM && gm != null)
            {
                gm.CheckIfNoMoreStrokes();
                checkGM = true;
            }
        }

        // Above altitude 1 the collider is off, so the ball passes over walls. It only comes back
        // below 0.5, and this gap keeps it from switching on and off every step.
        if(altitude > 1f && collide.enabled)
        {
            collide.enabled = false;
        }
        if(altitude < 0.5f && !collide.enabled)
        {
            collide.enabled = true;
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        // The same test also runs in OnTriggerStay2D, so a ball that enters the hole while still
        // above altitude 1 counts once it comes down below 1.
        if (collision.CompareTag("hole") && altitude < 1f && gm != null)
        {
            gm.HoleFinished();
        }

        if (collision.CompareTag("pente"))
        {
            Jump();
        }

    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("hole") && altitude < 1f && gm != null)
        {
            gm.HoleFinished();
        }

        // Water and ice act only on a grounded ball, and DecreaseAltitude sets exactly 0 when a
        // jump ends.
        if(collision.CompareTag("water") && altitude == 0f)
        {
            FallingIntoWater();
        }

        if(collision.CompareTag("iceFloor") && altitude == 0f)
        {
            rb.drag = .5f;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("iceFloor"))
        {
            rb.drag = .75f;
        }
    }

    private void Jump()
    {

        // Jump height is the rounded speed, so speed 3.6 gives altitude 4. A ball with a rounded
        // speed of 0 still gets altitude 1.
        altitude = Mathf.RoundToInt(rb.velocity.magnitude);

        if (altitude == 0)
        {
            altitude = 1;
        }

        StartCoroutine(DecreaseAltitude());
    }

    IEnumerator DecreaseAltitude()
    {
        while (altitude > 0f)
        {
            // Altitude falls by (7 − speed)/10 each frame, for example 0.5 per frame at speed 2.
            // Above speed 7 the value is negative, so the ball keeps rising until it slows down.
            float decrease = ((-1f * rb.velocity.magnitude) + 7f)/10f;

            altitude -= decrease;

            yield return null;
        }
        // The loop can leave altitude slightly below zero, so it is set to exactly 0, which the
        // water and ice checks compare against.
        altitude = 0f;
        yield return null;
    }

    private void FallingIntoWater()
    {
        SoundManager.instance.PlaySFX("water", .8f, true);
        if (gm != null)
        {
            gm.BallInWater(transform.parent.position);
        }
        ReplaceAfterWater();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        float soundLevel = 0.5f;

        // Volume follows speed below 5, so speed 3 gives 0.3. Speed 5 or more keeps 0.5, and a
        // ball at rest gets 0.1.
        if (rb.velocity.magnitude > 0f)
        {
            if (rb.velocity.magnitude < 5f)
            {
                soundLevel = rb.velocity.magnitude / 10;
            }
        }
        
        if (rb.velocity.magnitude == 0f)
        {
            soundLevel = 0.1f;
        }

        SoundManager.instance.PlaySFX("hitWall", soundLevel, true);

        //Get back the previous velocity before collision
        float speed = lastFrameVelocity.magnitude;

        //in case ball stop on isEnterable and so, vel is already calc, and reenter into reflect
        if(speed == 0)
        {
            speed = 1;
        }

        //Get the direction of the bounce by reflecting the previous vector from the collision normal
        Vector3 direction = Vector3.Reflect(lastFrameVelocity.normalized, collision.contacts[0].normal);

        Debug.DrawRay(collision.GetContact(0).point, direction, Color.red, 1.25f);

        //Set the velocity with the new direction
        if (direction != Vector3.zero)
        {
            // Each bounce keeps 90% of the speed before the hit, so 10 becomes 9.
            rb.velocity = direction * speed * 0.9f;
        }
        
    }

    public void JustShotF()
    {
        // ReplaceAfterWater returns the ball to this point, so this must run before the shot moves
        // the ball.
        lastPos = transform.parent.position;
        checkGM = false;

        StartCoroutine(JustShot());
    }

    IEnumerator JustShot()
    {
        justShot = true;

        yield return new WaitForSeconds(2f);

        justShot = false;
        yield return null;
    }

    public void Replace(Vector3 newPos)
    {
        // GameManager's Start can call Replace before this script's Start has set rb.
        if(rb == null)
        {
            rb = transform.parent.GetComponent<Rigidbody2D>();
        }

        rb.velocity = Vector3.zero;
        // Sleep keeps the body at rest where it is placed until a force wakes it.
        rb.Sleep();
        transform.parent.position = newPos;
    }

    public void ReplaceAfterWater()
    {
        Camera.main.GetComponent<CameraShake>().Shake(.075f, 5, 5f);

        rb.velocity = Vector3.zero;
        rb.Sleep();
        transform.parent.position = lastPos;
    }
}
