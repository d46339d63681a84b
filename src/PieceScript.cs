/*
 * Button handlers for the item panel. Each one closes PlacementScript's panel, then acts on the
 * cell stored in emplacementSelected: it replaces or removes that cell's first child, moves the
 * single flag there, or adds piece at the cell's position.
 */
using UnityEngine;

public class PieceScript : MonoBehaviour {
    public GameObject piece;
    private PlacementScript ps;
    // Start is called before the first frame update
    void Start()
    {
        ps = GameObject.Find("PlacementManager").GetComponent<PlacementScript>();
    }

    // Update is called once per frame
    void Update()
    {
    }
    
    public void ClicOnPiece(){
        ps.ClosePanelObjects();
        if (ps.emplacementSelected.childCount > 0){
            Destroy(ps.emplacementSelected.GetChild(0).gameObject);
        }
        // Passing false keeps the prefab's local offsets relative to the cell.
        Instantiate(piece, ps.emplacementSelected, false);
    }
    
    public void PieceDelete(){
        ps.ClosePanelObjects();
        if (ps.emplacementSelected.childCount > 0){
            Destroy(ps.emplacementSelected.GetChild(0).gameObject);
        }
    }
    
    public void PlaceFlagStart(){
        ps.ClosePanelObjects();
        if ( GameObject.Find("flag(Clone)") != null){
            Destroy(GameObject.Find("flag(Clone)"));
        }
        Vector3 pos = new Vector3(ps.emplacementSelected.position.x, ps.emplacementSelected.position.y, -1f);
        // The flag uses z -1 rather than the cell's own z.
        Instantiate(piece, pos, Quaternion.identity);
    }
    
    public void PlaceHole(){
        ps.ClosePanelObjects();
        Instantiate(piece, ps.emplacementSelected.position, Quaternion.identity);
    }
}
