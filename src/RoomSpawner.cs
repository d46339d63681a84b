/*
 * Spawns a random room prefab at this spawn point, picking from the RoomTemplates array whose
 * rooms have the door this point needs. Spawning waits 0.1 s so that trigger contacts with other
 * spawn points can register first. A point that overlaps an already spawned one removes itself,
 * and one that overlaps an unspawned point places the closed room and removes itself. New rooms
 * are parented under the "Rooms" object.
 */
using System;
using UnityEngine;

public class RoomSpawner : MonoBehaviour
{

    // 1 -> need bottom door
    // 2 -> need left door
    // 3 -> need top door 
    // 4 -> need right door 
    public int openingDirection;

    private RoomTemplates templates;
    public bool spawned;
    public float waitTime = 4f;

    private Transform rooms;

    void Start()
    {
        templates = GameObject.FindGameObjectWithTag("Rooms").GetComponent<RoomTemplates>();
        rooms = GameObject.Find("Rooms").transform;
        // The delay gives OnTriggerEnter2D a chance to set spawned or destroy this point before
        // any room is placed.
        Invoke("SpawnRoom", 0.1f);
    }

    void SpawnRoom() {
        if (!spawned)
        {
            switch (openingDirection)
            {
                case 1:
                    int rand = UnityEngine.Random.Range(0, templates.bottomRooms.Length);
                    Instantiate(templates.bottomRooms[rand], transform.position, Quaternion.identity, rooms);
                    break;
                case 2:
                    rand = UnityEngine.Random.Range(0, templates.leftRooms.Length);
                    Instantiate(templates.leftRooms[rand], transform.position, Quaternion.identity, rooms);
                    break;
                case 3:
                    rand = UnityEngine.Random.Range(0, templates.topRooms.Length);
                    Instantiate(templates.topRooms[rand], transform.position, Quaternion.identity, rooms);
                    break;
                case 4:
                    rand = UnityEngine.Random.Range(0, templates.rightRooms.Length);
                    Instantiate(templates.rightRooms[rand], transform.position, Quaternion.identity, rooms);
                    break;
                default:
                    Debug.Log("Erreur switch opening direction : " + openingDirection);
                    break;
            }
            // Set even for an unknown direction, so SpawnRoom places at most one room per point.
            spawned = true;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("SpawnPoint"))
        {
            // Si on spaw sur une room deja spawn
            if (other.GetComponent<RoomSpawner>().spawned && !spawned)
            {
                Destroy(gameObject);
            }
            // A closed room is placed here, and this point is then removed.
            if (!other.GetComponent<RoomSpawner>().spawned && !spawned)
            {
                Instantiate(templates.closedRoom, transform.position, Quaternion.identity, rooms);
                Destroy(gameObject);
            }
            // Marks this point even when it is being destroyed, because Destroy is deferred and
            // the other point may read this flag in its own trigger callback.
            spawned = true;
        }
    }
}
