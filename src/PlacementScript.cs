using System.Collections.Generic;
using UnityEngine;

public class PlacementScript : MonoBehaviour
{
    public GameObject panelObjects;
    public List<GameObject> listAvailableObjects;
    public Transform emplacementSelected;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    /// <summary>
    /// This is a toggle. Item buttons are created on every open and destroyed on every close, in
    /// listAvailableObjects order.
    /// </summary>
    public void ShowPanelObjects(){
        if(!panelObjects.activeInHierarchy){
            panelObjects.SetActive(true);
            //instancie les boutons d'items qui sont statiques dans le prefab mais que je comptais rendre dynamique pour des mises a jours eventuels
            foreach (GameObject item in listAvailableObjects){
                // The button container must stay the first child four levels down in the panel's
                // hierarchy.
                Instantiate(item, panelObjects.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0), false);
            }
        }else{
            ClosePanelObjects();
        }
    }
    
    public void ClosePanelObjects(){
               // Deactivating hides the panel from GameObject.Find, which EmplacementScript uses
               // to know it must reopen it.
               panelObjects.SetActive(false);
               foreach (Transform child in panelObjects.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0)) {
                    Destroy(child.gameObject);
               }
    }
}
