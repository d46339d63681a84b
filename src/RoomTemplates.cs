/*
 * Two seconds after start, finds each room under the scene object named "Rooms" whose second child
 * has no children, and swaps it for a single-opening room picked by the spawner found at its
 * position. The list is filled and emptied within that one call chain.
 */
using UnityEngine;

using System.Collections.Generic;

using Debug = UnityEngine.Debug;
public class RoomTemplates : MonoBehaviour
{
    public GameObject[] bottomRooms;
    public GameObject[] topRooms;
    public GameObject[] leftRooms;
    public GameObject[] rightRooms;

    public GameObject T, R, B, L;

    public GameObject closedRoom;

    public List<GameObject> listFinalRoom;

    // Start is called before the first frame update
    void Start()
    {
        // Runs the check once by method name, so the string must match the method name exactly.
        Invoke("CheckRoomBaysee", 2f);
    }

    void CheckRoomBaysee()
    {
        foreach (Transform t in GameObject.Find("Rooms").transform)
        {
            // Only rooms with at least two children are checked, and a room qualifies when its
            // second child holds nothing.
            if (t.childCount > 1 && t.GetChild(1).childCount == 0)
            {
                listFinalRoom.Add(t.gameObject);
            }
        }

        CleanRoomBaysees();
    }

    void CleanRoomBaysees()
    {
        foreach (GameObject t in listFinalRoom)
        {
            GameObject remplacant = t.gameObject;

            // A spawner collider exactly at the room's centre decides the replacement; for
            // example, openingDirection 2 picks L. Without one, the room itself is copied back in.
            Collider2D collider = Physics2D.OverlapPoint(t.transform.position);
            if (collider != null && collider.CompareTag("SpawnPoint"))
            {
                switch (collider.GetComponent<RoomSpawner>().openingDirection)
                {
                    case 1:
                        remplacant = B;
                        break;
                    case 2:
                        remplacant = L;
                        break;
                    case 3:
                        remplacant = T;
                        break;
                    case 4:
                        remplacant = R;
                        break;
                    default: //ne devrait jamais arrivé, mais assure
                        Debug.Log("Erreur switch opening direction : " + collider.GetComponent<RoomSpawner>().openingDirection);
                        break;
                }
            }

            Debug.Log("Replaced " + t.name + "by " + remplacant.name);
            Vector2 pos = t.transform.position;
            Destroy(t.gameObject);
            // The new room goes back under Rooms at the same position, with no rotation.
            Instantiate(remplacant, pos, Quaternion.identity, GameObject.Find("Rooms").transform);
        }

        // Emptied after the loop so no destroyed rooms stay in the list.
        listFinalRoom.Clear();
    }
}
