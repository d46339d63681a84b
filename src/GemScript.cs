/*
 * Makes a gem bob 0.05 units above and below its start position. It is dimmed when PlayerPrefs
 * marks it as collected for the level, whose name is the parent's name with "_Hole" removed.
 * Gotcha moves it away and freezes it, and ResetItem puts it back.
 */
using UnityEngine;

public class GemScript : MonoBehaviour {

	public float speed;
	private Vector3 nextPosition;
	private Vector3 lastPosition;
	private Vector3 startPosition;
	private bool getting;

	// Use this for initialization
	void Start () {
		string levelName = transform.parent.name.Replace("_Hole", string.Empty);

		if(PlayerPrefs.GetString(levelName + "_gem") == "got")
		{
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f);
		}
		startPosition = transform.localPosition;

		// The first movement goes upward from the start position.
		nextPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.05f);
		lastPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 0.05f);
	}
	
	// Update is called once per frame
	void Update () {
		if(!getting)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, nextPosition, Time.deltaTime * speed);

			// When the gem reaches its target, the two ends swap, so it moves back toward the
			// other end.
			if(transform.localPosition == nextPosition)
			{
				nextPosition = lastPosition;
				lastPosition = transform.localPosition;
			}
		}
	}

	/// <summary>
	/// Moves the gem well below its parent and stops the bobbing until ResetItem is called.
	/// </summary>
	public void Gotcha()
	{
		transform.localPosition = new Vector3(0, -6, 0);
		getting = true;
	}

	public void ResetItem()
	{
		transform.localPosition = startPosition;
		getting = false;
	}
}
