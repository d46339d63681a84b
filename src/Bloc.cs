/*
 * Lets a placed block be selected by clicking it. It rounds its world position to a grid cell and
 * passes that cell and its sprite to the editor.
 */
using UnityEngine;

public class Bloc : MonoBehaviour {

	private EditorTest edit;

	// Use this for initialization
	void Start () {
		edit = GameObject.Find("EditorManager").GetComponent<EditorTest>();
	}

	void OnMouseDown()
	{
		Vector3Int pos = new Vector3Int(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Mathf.RoundToInt(transform.position.z));
		edit.SelectTile(pos, GetComponent<SpriteRenderer>());
	}
}
