using UnityEngine;

public class Swing : MonoBehaviour {

	public bool swinging;
	public float minAngle;
	public float maxAngle;
	public float speed;
	private float t;		

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(swinging)
		{
			// t runs 0 to 1, then the bounds swap so the next sweep goes back the other way.
			transform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(minAngle, maxAngle, t));
			t += speed * Time.deltaTime;

			if(t > 1.0f)
			{
				float temp = maxAngle;
				maxAngle = minAngle;
				minAngle = temp;
				t = 0.0f;
			}
		}
	}
}
