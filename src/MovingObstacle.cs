using UnityEngine;

/// <summary>
/// Moves through the local positions of its children, offset by its own start position, either back
/// and forth or in a loop.
/// </summary>
public class MovingObstacle: MonoBehaviour {

	public enum Moving { Reverse, Loop }
	public Moving movingType;
	public float speed;
	private Vector3 nextPosition;
	private Vector3 startPosition;
	private int childTarget;
	private bool reverse;


	// Use this for initialization
	void Start () {
		startPosition = transform.localPosition;
		// Starting at -1 makes the first GetNextPosition target child 0.
		childTarget = -1;
		GetNextPosition();
	}
	
	// Update is called once per frame
	void Update () {
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, nextPosition, Time.deltaTime * speed);

		if (transform.localPosition == nextPosition)
		{
			GetNextPosition();
		}
	}

	void GetNextPosition()
	{
		if (movingType == Moving.Reverse)
		{
			if(reverse)
			{
				childTarget--;
				if(childTarget < 0)
				{
					childTarget ++;
					reverse = false;
				}
			}

			else

			{
				childTarget++;
				// Past the last child it steps back to the second-to-last; with one child it stays
				// on that child.
				if(transform.childCount - 1 < childTarget)
				{
					childTarget = Mathf.Max(childTarget - 2, 0);
					reverse = true;
				}
			}
		}

		if(movingType == Moving.Loop)
		{
			childTarget++;
			if(transform.childCount == childTarget)
			{
				childTarget = 0;
			}
		}

		// Children move with this object, so their local positions are added to the fixed start
		// position to get stable targets.
		nextPosition = new Vector3(transform.GetChild(childTarget).localPosition.x + startPosition.x, transform.GetChild(childTarget).localPosition.y + startPosition.y, transform.localPosition.z);
	}
}
