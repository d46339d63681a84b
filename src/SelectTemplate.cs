using UnityEngine;

using UnityEngine.SceneManagement;

public class SelectTemplate : MonoBehaviour
{

    /// <summary>
    /// Object reference set in the inspector for template selection.
    /// </summary>
    public GameObject template;

    // The preview that follows the mouse; one at a time for all the template buttons.
    private static GameObject selected;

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
        // A newly selected template replaces the preview of the one selected before.
        if (selected != null)
        {
            Destroy(selected);
        }
        selected = Instantiate(template);
    }
}
