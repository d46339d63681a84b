using TMPro;
using UnityEngine;

public class TextEffect : MonoBehaviour
{

    public bool bigBong;
    public float min;
    public float max;
    public float speed;

    private TextMeshProUGUI textMesh;

    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if (bigBong)
        {
            // fontSizeMax only changes the drawn size while auto-sizing is enabled.
            textMesh.fontSizeMax = PingPong(Time.time * speed, min, max);
        }
    }

    private float PingPong(float aValue, float aMin, float aMax)
    {
        // Shifts the bounce into the range min to max, e.g. min 20 and max 30 swing between 20 and
        // 30.
        return Mathf.PingPong(aValue, aMax - aMin) + aMin;
    }
}
