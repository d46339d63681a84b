using UnityEngine;

using UnityEngine.SceneManagement;

public class SelectTemplate : MonoBehaviour
{

    /// <summary>
    /// Object reference set in the inspector for template selection.
    /// </summary>
    public GameObject template;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onSelectTemplate()
    {

    }
}
