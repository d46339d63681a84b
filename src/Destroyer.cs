using UnityEngine;

public class Destroyer : MonoBehaviour
{

    public float timeBeforeDestroy;
    // Start is called before the first frame update
    void Start()
    {
        // Removes this GameObject timeBeforeDestroy seconds after Start.
        Invoke("DestroyShit", timeBeforeDestroy);
    }

    void DestroyShit()
    {
        Destroy(gameObject);
    }

}
