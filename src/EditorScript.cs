/*
 * Forwards the play, erase and items UI clicks to the EmplacementScript on the object named
 * GridPlacement, which is looked up by name on each click.
 */
using UnityEngine;

public class EditorScript : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void ClicOnPlayButton() {
        GameObject.Find("GridPlacement").GetComponent<EmplacementScript>().PlayButton();
        
    }

    public void ClicOnEraseButton() {
        GameObject.Find("GridPlacement").GetComponent<EmplacementScript>().EraseButton();
    }

    public void ClicOnItemsButton() {
        GameObject.Find("GridPlacement").GetComponent<EmplacementScript>().ItemsButton();
    }
}
