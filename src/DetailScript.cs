using UnityEngine;

/// <summary>
/// Fires the "splash" animation trigger again and again at random intervals between min and max
/// seconds.
/// </summary>
public class DetailScript : MonoBehaviour
{
    public float min;
    public float max;
    private float nextSplash;
    private float rand;

    // Start is called before the first frame update
    void Start()
    {
        rand = Random.Range(min, max);
        nextSplash = Time.time + rand;
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time > nextSplash)
        {
            GetComponent<Animator>().SetTrigger("splash");
            rand = Random.Range(min, max);
            nextSplash = Time.time + rand;
        }
    }
}
