/*
 * Data-only holder with no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class HoleScript : MonoBehaviour {

	public int par;
	public int maxStroke;
	public GameObject gem;
	public List<GameObject> objects;
}
