/*
 * Cracks an ice tile when something enters its trigger while the player's ball has altitude 0.
 * After the crack animation ends, it retags the object "water". ResetObject stops the wait,
 * rewinds the animator and restores the "iceFloor" tag.
 */
using UnityEngine;
using System.Collections;

public class IceCrack : MonoBehaviour {

	private Animator anim;
	private BallScript ball;

	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
		ball = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<BallScript>();
	}
		
	void OnTriggerEnter2D(Collider2D collision)
	{
		// The entering collider is not checked; only the ball's altitude decides.
		if(ball.altitude == 0)
		{
			anim.SetTrigger("Crack");
			StartCoroutine(DestroyAfterAnimation());
		}
	}

	IEnumerator DestroyAfterAnimation()

	{

		// Without this wait, a state already at or past its end (normalizedTime of 1 or more)
		// would end the next loop immediately.
		while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
		{
			yield return null;

		}

		while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
		{
			yield return null;
		}

		// The tag changes only after the animation reaches normalizedTime 1.
		gameObject.tag = "water";
		yield return null;
	}

	public void ResetObject()
	{
		StopAllCoroutines();
		anim.Rebind();
		this.gameObject.tag = "iceFloor";
	}

	void RemettreBool()
	{
		anim.SetBool("Reset", false);
	}

}
