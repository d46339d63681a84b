/*
 * Turns a single touch drag into a slingshot shot. A drag can begin only while the body is at rest
 * and the touch is not over UI. Each movement recomputes the force and redraws an aiming line.
 * Release applies the opposite force, plays a sound, tells the child ball, and updates the
 * GameManager if one exists. A cancelled touch discards the line and fires nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragShotMover2D : MonoBehaviour {

	/// <summary>
	/// move on drag and drop
	/// </summary>

	public float magMultiplier = 5;
	/// <summary>
	/// Caps both the drag length used for the force and each axis of the aiming line.
	/// </summary>
	public float maxDragDistance;
	public GameObject lineRenderer;

	private bool mouseDragging;
	private Vector2 forceVector;

	private float dragDistance;

	private GameObject line;
	private LineRenderer lineR;
	private Gradient gradient;
	private GradientColorKey[] colorKey;
	private GradientAlphaKey[] alphaKey;

	/// <summary>
	/// The drag is measured from where the touch began in world space, not from the body's
	/// position.
	/// </summary>
	private Vector2 posClick;

	private Rigidbody2D rb;

	private GameManager gm;

	// Use this for initialization
	void Start () {
		if(GameObject.Find("GameManager") != null)
		{
			gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		}

		rb = GetComponent<Rigidbody2D>();
	}

	// Update is called once per frame
	void Update () {

		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			switch (touch.phase)
			{
				case TouchPhase.Began:
					// Only the first touch is read. The zero-velocity check stops a new drag while
					// the body is still moving.
					if((rb.velocity == Vector2.zero) && !IsPointerOverUIObject(touch))
					{
						mouseDragging = true;
						forceVector = Vector2.zero;

						line = Instantiate(lineRenderer, transform.position, Quaternion.identity);
						lineR = line.GetComponent<LineRenderer>();

						posClick = Camera.main.ScreenToWorldPoint(touch.position);
					}
					break;

				case TouchPhase.Moved:
					if(mouseDragging)
					{
						Vector2 nPosition = Camera.main.ScreenToWorldPoint(touch.position);
						dragDistance = Vector2.Distance(nPosition, posClick);

						// Example: maxDragDistance 2, magMultiplier 5 and a drag of 3 units to the
						// right. The distance is capped to 2, so forceVector becomes (10, 0). On
						// release the force (-10, 0) sends the body left.
						if(dragDistance > maxDragDistance)
						{
							dragDistance = maxDragDistance;
						}

						forceVector = (nPosition - posClick);
						forceVector.Normalize();

						forceVector *= (dragDistance * magMultiplier);

						// The line points opposite the drag, which is the direction of the shot.
						// Because it is clamped per axis, a diagonal line can be longer than
						// maxDragDistance, up to about 1.41 times it.
						Vector2 clampV = new Vector2(posClick.x - nPosition.x, posClick.y - nPosition.y );

						if(clampV.x > maxDragDistance)
							clampV.x = maxDragDistance;
						if(clampV.x < -maxDragDistance)
							clampV.x = -maxDragDistance;
						if(clampV.y > maxDragDistance)
							clampV.y = maxDragDistance;
						if(clampV.y < -maxDragDistance)
							clampV.y = -maxDragDistance;

						Vector3[] positions = new Vector3[2];
						positions[0] = this.transform.position;
						positions[1] = (Vector2)this.transform.position + clampV;

						lineR.SetPositions(positions);

						// grad falls to 0 at full drag, so the line's far end goes from white to
						// pure red as the pull grows.
						float grad = 1 - (dragDistance / maxDragDistance); 
						gradient = new Gradient();
						gradient.mode = GradientMode.Blend;

						colorKey = new GradientColorKey[2];
						colorKey[0].color = Color.white;
						colorKey[0].time = 0f;
						colorKey[1].color = new Color(1,grad,grad);
						colorKey[1].time = 1f;

						alphaKey = new GradientAlphaKey[2];
						alphaKey[0].alpha = 0.25f;
						alphaKey[0].time = 0f;
						alphaKey[1].alpha = 1f;
						alphaKey[1].time = 1f;

						gradient.SetKeys(colorKey, alphaKey);
						lineR.colorGradient = gradient;
					}
					break;

				case TouchPhase.Ended:
					if(mouseDragging)
					{
						
						// adding sound

						float freq = forceVector.magnitude / 1000 + 0.3f;
						// The pitch rises with force: a magnitude of 10 gives 10/1000 + 0.3 =
						// 0.31.
						SoundManager.instance.PlaySFX("swing", freq, true);

						mouseDragging = false;
						// we send the info to the ball we are going to shoot
						transform.GetChild(0).GetComponent<BallScript>().JustShotF();
						// A release with no Moved phase still fires a zero force and counts as a
						// shot.
						rb.AddForce(-forceVector);

						Destroy(line);

						if(gm != null)
						{
							gm.AddOneCurrentShot();
							gm.RemoveOneStroke();
						}
					}
					break;

				case TouchPhase.Canceled:
					mouseDragging = false;
					Destroy(line);
					break;
			}
		}
	}

	void OnMouseDown()
	{
	}

	void OnMouseDrag()
	{

	}

	void OnMouseUp()
	{
	}

	/// <summary>
	/// True when any EventSystem raycaster hits something at the touch point.
	/// </summary>
	private bool IsPointerOverUIObject(Touch touch)
	{
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(touch.position.x, touch.position.y);
		System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		return results.Count > 0;
	}
}
