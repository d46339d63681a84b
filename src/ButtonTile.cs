/*
 * A UI click handler that passes its tile, its wall or ground type, and its code to the EditorTest
 * found by name on each click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;

public class ButtonTile : MonoBehaviour {

	public Tile tile;
	public enum tileType
	{
		wall,
		ground
	};

	public tileType type;

	public int code;
	
	// Use this for initialization
	void Start () {
	
	}

	public void ClicOnTile()
	{
		GameObject.Find("EditorManager").GetComponent<EditorTest>().ClicOnTile(tile, type, code);
	}
}
