/*
 * Turns left-button presses over emplacement colliders into level edits, depending on
 * modeSelected. In creation mode, each cell the drag crosses gets a terrain prefab. In erase mode,
 * the cell's first child is removed. In items mode, PlacementScript's item panel opens for that
 * cell. SwitchPieceTerrain chooses the prefab by probing the eight neighbouring unit positions on
 * layermaskTerrain, matching the pattern to one of the tab arrays and instantiating it as a child
 * of the cell. The button handlers toggle modes, and listEmplacements with lastEmplacement hold
 * the state of one drag until the button is released.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmplacementScript : MonoBehaviour
{
    /// <summary>
    /// creation is the fallback mode: each toggle handler returns to it when its own mode is
    /// switched off.
    /// </summary>
    public enum mode{creation, erase, edit, items, play}
    /// <summary>
    /// Fetched in Start from the object named PlacementManager; Find returns null if that object is
    /// absent, and the GetComponent call then throws.
    /// </summary>
    private PlacementScript ps;
    public mode modeSelected;
    
    public GameObject ball;

    /// <summary>
    /// Cells already painted during the current drag; Update adds to it and clears it when the
    /// button is released.
    /// </summary>
    public List<GameObject> listEmplacements;
    public List<GameObject> listTerrain;
    /// <summary>
    /// layermaskEmplacements selects the clickable grid cells; layermaskTerrain is what
    /// SwitchPieceTerrain probes to decide which neighbours are filled.
    /// </summary>
    public LayerMask layermaskEmplacements, layermaskTerrain;
    
    //tableaux de prefabs terrain
    public GameObject[] tab4;
    /// <summary>
    /// SwitchPieceTerrain reads tab4 at indexes 0 to 15, each tab3 array at 0 to 3, each two-sided
    /// corner array and tab2 at 0 and 1, and tab1 at 0 to 3. The Inspector arrays must be at least
    /// that long, or an IndexOutOfRangeException is thrown.
    /// </summary>
    public GameObject[] tab3Bot;
    public GameObject[] tab3Left;
    public GameObject[] tab3Right;
    public GameObject[] tab3Top;
    public GameObject[] tab2BotLeft;
    public GameObject[] tab2BotRight;
    public GameObject[] tab2TopRight;
    public GameObject[] tab2TopLeft;
    public GameObject[] tab2;
    public GameObject[] tab1;
    
    /// <summary>
    /// Cell handled on the previous frame of the drag, so a held button over the same cell is not
    /// reprocessed every frame.
    /// </summary>
    GameObject lastEmplacement;
    
    // Start is called before the first frame update
    void Start()
    {
        ps = GameObject.Find("PlacementManager").GetComponent<PlacementScript>();
    }

    // Update is called once per frame
    void Update()
    {
        //detection clic gauche
        if (Input.GetMouseButton(0)){
            // A raycast with a zero direction acts as a point test: it returns the collider under
            // the cursor, if any.
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hitEmplacement = Physics2D.Raycast(mousePosition, Vector2.zero, Mathf.Infinity, layermaskEmplacements);
            // The lastEmplacement check skips the cell already handled while the cursor stays on
            // it, so one cell is rebuilt once per visit rather than every frame.
            if(modeSelected == mode.creation && hitEmplacement.collider != null && hitEmplacement.collider.gameObject != lastEmplacement){
                //detection terrain cliqué
                if (!listEmplacements.Contains(hitEmplacement.collider.gameObject)){
                    // Existing children are cleared first so a cell never holds two terrain pieces
                    // at once.
                    if (hitEmplacement.collider.gameObject.transform.childCount > 0){
                        DestroyChildren(hitEmplacement.collider.gameObject.transform);
                    }
                    // The cell is recorded before its terrain is built, so the same drag sees it
                    // as painted.
                    listEmplacements.Add(hitEmplacement.collider.gameObject);
                    SwitchPieceTerrain(hitEmplacement.collider.gameObject.transform.position, hitEmplacement.collider.gameObject.transform);
                }else{
                    //deselection 
                    if (hitEmplacement.collider.gameObject.transform.childCount > 0){
                        DestroyChildren(hitEmplacement.collider.gameObject.transform);
                    }
                    // Revisiting a cell painted earlier in the drag rebuilds its piece from the
                    // current neighbours instead of adding it again.
                    SwitchPieceTerrain(hitEmplacement.collider.gameObject.transform.position, hitEmplacement.collider.gameObject.transform);
                }
                // The previous cell is rebuilt after the current one has its terrain, so its
                // neighbour probe runs with this cell filled. Example: dragging from (0,0) to
                // (1,0) first builds (1,0), then rebuilds (0,0).
                if(lastEmplacement != null && lastEmplacement.transform.childCount > 0) {
                    DestroyChildren(lastEmplacement.transform);
                    SwitchPieceTerrain(lastEmplacement.transform.position, lastEmplacement.transform);
                }
                lastEmplacement = hitEmplacement.collider.gameObject;
            }
            // Only child 0 is destroyed per frame; because GetMouseButton stays true while held, a
            // held press keeps removing one child each frame.
            if(modeSelected == mode.erase && hitEmplacement.collider != null && hitEmplacement.collider.transform.childCount > 0){
                Destroy(hitEmplacement.collider.transform.GetChild(0).gameObject);
            }
            // GameObject.Find does not return inactive objects, so a hidden panel counts as absent
            // and the panel is shown again.
            if (modeSelected == mode.items && ! GameObject.Find("PanelAvailableObjects") && hitEmplacement.collider != null){
                //le panel disparait lors du changement de mode, il est recreé quand on clic sur un emplacement
                GameObject.Find("PlacementManager").GetComponent<PlacementScript>().ShowPanelObjects();
                // Stored for PieceScript, whose buttons act on this cell.
                ps.emplacementSelected = hitEmplacement.collider.transform;
            }
        }
        // Clearing on release lets the same cell be repainted in a later drag.
        if (Input.GetMouseButtonUp(0) && modeSelected == mode.creation){
            //on vide la liste quand on relache le clic pour pouvoir reselectionner une emplacement après relachement
            listEmplacements.Clear();
            // With lastEmplacement null, the first cell of the next drag is not skipped.
            lastEmplacement = null;
        }
    }
    
    //depladcement des emplacements de terrain du script
    //evite avoir un terrain qui ne s'affiche pas en mode jeu
    public static void DestroyChildren(Transform transform){
        // Iterates from the last index down to 0, so each index stays valid while children are
        // handled.
        for (int i = transform.childCount - 1; i >= 0; i--){
            Destroy(transform.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so detaching makes childCount zero
        // immediately. Later childCount checks in the same frame then treat the cell as empty.
        transform.DetachChildren();
    }
    
    public void EraseButton(){
        // Leaving play first restores the cells and removes the ball. Example: in play, pressing
        // Erase runs PlayButton, which sets creation, and the toggle below then sets erase.
        if (modeSelected == mode.play) PlayButton();
        if (modeSelected != mode.erase){
            modeSelected = mode.erase;
            // Buttons are looked up by name; green marks the active mode and white an inactive
            // one.
            GameObject.Find("ButtonErase").GetComponent<UnityEngine.UI.Image>().color = Color.green;
        }else{
            modeSelected = mode.creation;
            GameObject.Find("ButtonErase").GetComponent<UnityEngine.UI.Image>().color = Color.white;
        }
    }
    
    /// <summary>
    /// Toggles between play and creation. Entering play needs an object named flag(Clone) in the
    /// scene, because its Find result is dereferenced without a check.
    /// </summary>
    public void PlayButton(){
        if (modeSelected != mode.play){
            modeSelected = mode.play;
            // Iterates only this object's direct children, which are treated as the grid cells.
            foreach (Transform child in transform) {
                // Empty cells are hidden. Filled cells keep their terrain visible but have their
                // BoxCollider2D disabled, so the raycasts in Update no longer hit them. Each
                // filled child must carry a BoxCollider2D.
                if (child.childCount == 0){
                    child.gameObject.SetActive(false);
                }
                else{
                    child.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
            //instancie ball controler
            Instantiate(ball, GameObject.Find("flag(Clone)").transform.position, Quaternion.identity);
            // The ball is spawned at the flag's position just before the flag sprite is hidden.
            GameObject.Find("flag(Clone)").GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Find("ButtonPlay").GetComponent<UnityEngine.UI.Image>().color = Color.green;
            
        }else{
            // Leaving play reverses the loop above: empty cells are shown again and filled cells
            // get their colliders back.
            modeSelected = mode.creation;
            GameObject.Find("ButtonPlay").GetComponent<UnityEngine.UI.Image>().color = Color.white;
            //on remet le drapeau visible, on remet les GO emplacements visible (seulement ceux sans child donc libres) 
            //on rend les boxcollider des emplacements occupées visibles
            foreach (Transform child in transform) {
                if (child.childCount == 0){
                        child.gameObject.SetActive(true);
                }else{
                        child.GetComponent<BoxCollider2D>().enabled = true;
                }
            }
            // The flag is only made visible again, not moved, so the next play starts from the
            // same spot.
            GameObject.Find("flag(Clone)").GetComponent<SpriteRenderer>().enabled = true;
            //detruit la balle si il y en as une dans la scene
            Destroy(GameObject.Find("Ball2D(Clone)"));
        }
    }
    
    /// <summary>
    /// Same toggle pattern as EraseButton, switching between items and creation after leaving play
    /// if needed.
    /// </summary>
    public void ItemsButton(){
        if (modeSelected == mode.play) PlayButton();
        if (modeSelected != mode.items){
            modeSelected = mode.items;
            GameObject.Find("ButtonItems").GetComponent<UnityEngine.UI.Image>().color = Color.green;
        }else{
            modeSelected = mode.creation;
            GameObject.Find("ButtonItems").GetComponent<UnityEngine.UI.Image>().color = Color.white;
        }
    }
    
    /// <summary>
    /// Builds the terrain piece for the cell at instPos under parent, from eight point probes one
    /// unit away on layermaskTerrain. The four side flags t, r, b, l select the shape family; the
    /// corner flags pick the variant.
    /// </summary>
    void SwitchPieceTerrain(Vector3 instPos, Transform parent){
        bool t = false, r = false, b = false, l = false,
        tr = false, br = false, tl = false, bl = false;
        
        // The prefab is placed half a unit left and up from the cell centre. Example: a cell at
        // (3,2) gets its piece at (2.5,2.5), with z at 0.
        Vector3 instPosOffset = new Vector2(instPos.x - 0.5f, instPos.y + 0.5f);
        GameObject prefabTerrainToInstantiate = null;
        Vector2 checkPos = new Vector2(instPos.x, instPos.y+1);
        // The flag ends up true whenever any collider on layermaskTerrain lies at the probed
        // point, because the assignment after the inner if/else sets it to true in both branches.
        RaycastHit2D verifTop = Physics2D.Raycast(checkPos, Vector2.zero, Mathf.Infinity, layermaskTerrain);
        if (verifTop.collider != null) {
            if(listEmplacements.Contains(verifTop.collider.gameObject)){
                t = true;
            }else{
                t = false;
            }
            t = true;
        }
        
        
        checkPos = new Vector2(instPos.x+1, instPos.y);
        RaycastHit2D verifRight = Physics2D.Raycast(checkPos, Vector2.zero, Mathf.Infinity, layermaskTerrain);        
        if (verifRight.collider != null) {
            if(listEmplacements.Contains(verifRight.collider.gameObject)){
                r = true;
            }else{
                r = false;
            }
            r = true;
        }
        
        checkPos = new Vector2(instPos.x, instPos.y-1);
        RaycastHit2D verifBottom = Physics2D.Raycast(checkPos, Vector2.zero, Mathf.Infinity, layermaskTerrain);
        if (verifBottom.collider != null) {
            if(listEmplacements.Contains(verifBottom.collider.gameObject)){
                b = true;
            }else{
                b = false;
            }
            b = true;
        }
        
        checkPos = new Vector2(instPos.x-1, instPos.y);
        RaycastHit2D verifLeft = Physics2D.Raycast(checkPos, Vector2.zero, Mathf.Infinity, layermaskTerrain);        
        if (verifLeft.collider != null) {
            if(listEmplacements.Contains(verifLeft.collider.gameObject)){
                l = true;
            }else{
                l = false;
            }
            l = true;
        }

        // Diagonal probes only matter when both sides adjoining that corner are filled, as the
        // selection below shows.
        checkPos = new Vector2(instPos.x-1, instPos.y + 1);
        RaycastHit2D verifTL = Physics2D.Raycast(checkPos, Vector2.zero, Mathf.Infinity, layermaskTerrain);        
        if (verifTL.collider != null) {
            if(listEmplacements.Contains(verifTL.collider.gameObject)){
                tl = true;
            }else{
                tl = false;
            }
            tl = true;
        }

        checkPos = new Vector2(instPos.x+1, instPos.y + 1);
        RaycastHit2D verifTR = Physics2D.Raycast(checkPos, Vector2.zero, Mathf.Infinity, layermaskTerrain);        
        if (verifTR.collider != null) {
            if(listEmplacements.Contains(verifTR.collider.gameObject)){
                tr = true;
            }else{
                tr = false;
            }
            tr = true;
        }
        checkPos = new Vector2(instPos.x+1, instPos.y-1);
        RaycastHit2D verifBR = Physics2D.Raycast(checkPos, Vector2.zero, Mathf.Infinity, layermaskTerrain);        
        if (verifBR.collider != null) {
            if(listEmplacements.Contains(verifBR.collider.gameObject)){
                br = true;
            }else{
                br = false;
            }
            br = true;
        }
        checkPos = new Vector2(instPos.x-1, instPos.y-1);
        RaycastHit2D verifBL = Physics2D.Raycast(checkPos, Vector2.zero, Mathf.Infinity, layermaskTerrain);        
        if (verifBL.collider != null) {
            if(listEmplacements.Contains(verifBL.collider.gameObject)){
                bl = true;
            }else{
                bl = false;
            }
            bl = true;
        }

        //4 possibilites
        if (t && r && l && b){ //croix pleine   
            // Each of the 16 combinations of t, r, b and l matches exactly one branch below, and
            // every tl/tr/br/bl combination within a family is listed. Example: all four sides and
            // corners filled gives tab4[0].
            if(tl && tr && br && bl)
                prefabTerrainToInstantiate = tab4[0];
            if(tl && tr && br && !bl) 
                prefabTerrainToInstantiate = tab4[1];
            if(tl && tr && !br && bl) 
                prefabTerrainToInstantiate = tab4[2];                        
            if(!tl && tr && br && bl) 
                prefabTerrainToInstantiate = tab4[3];                                                
            if(tl && !tr && br && bl) 
                prefabTerrainToInstantiate = tab4[4];                                                                
            if(tl && tr && !br && !bl) 
                prefabTerrainToInstantiate = tab4[5];                                                                                
            if(!tl && tr && br && !bl) 
                prefabTerrainToInstantiate = tab4[6];                                                                                                
            if(!tl && !tr && br && bl) 
                prefabTerrainToInstantiate = tab4[7];                                                                                                                
            if(tl && !tr && !br && bl) 
                prefabTerrainToInstantiate = tab4[8];    
            // Opposite-corner pairs use indexes 14 and 15, out of sequence with their neighbours;
            // single filled corners use 9 to 12, and no filled corner uses 13.
            if(!tl && tr && !br && bl) 
                prefabTerrainToInstantiate = tab4[14];                                                                                                                                
            if(tl && !tr && br && !bl) 
                prefabTerrainToInstantiate = tab4[15];                                                                                                                                                
            if(tl && !tr && !br && !bl) 
                prefabTerrainToInstantiate = tab4[9];                                                                                                                                                                
            if(!tl && !tr && br && !bl) 
                prefabTerrainToInstantiate = tab4[10];                                                                                                                                                                                
            if(!tl && tr && !br && !bl) 
                prefabTerrainToInstantiate = tab4[11];                                                                                                                                                                                
            if(!tl && !tr && !br && bl) 
                prefabTerrainToInstantiate = tab4[12];                                                                                                                                                                                                
            if(!tl && !tr && !br && !bl) 
                prefabTerrainToInstantiate = tab4[13];   
        }
        //3 possibilites
        if ( t && r && l && !b){ //vide en bas
            // With the bottom open, only the two top corners lie between filled sides, so only tl
            // and tr choose among the four variants.
            if(tl && tr) 
                prefabTerrainToInstantiate = tab3Bot[0];
            if(!tl && tr) 
                prefabTerrainToInstantiate = tab3Bot[1];
            if(tl && !tr) 
                prefabTerrainToInstantiate = tab3Bot[2];                                
            if(!tl && !tr) 
                prefabTerrainToInstantiate = tab3Bot[3];    
        }
        
        if (t && r && !l && b){ //vide a gauche
            if(tr && br) 
                prefabTerrainToInstantiate = tab3Left[0];
            if(tr && !br) 
                prefabTerrainToInstantiate = tab3Left[1];
            if(!tr && br) 
                prefabTerrainToInstantiate = tab3Left[2];                                
            if(!tr && !br) 
                prefabTerrainToInstantiate = tab3Left[3];                       
        }
        
        if (!t && r && l && b){ //vide en haut
            if(br && bl) 
                prefabTerrainToInstantiate = tab3Top[0];
            if(br && !bl) 
                prefabTerrainToInstantiate = tab3Top[1];
            if(!br && bl) 
                prefabTerrainToInstantiate = tab3Top[2];                                
            if(!br && !bl) 
                prefabTerrainToInstantiate = tab3Top[3];                                               
        }
        
        if (t && !r && l && b){ //vide a droite
            if(tl && bl) 
                prefabTerrainToInstantiate = tab3Right[0];
            if(tl && !bl) 
                prefabTerrainToInstantiate = tab3Right[1];
            if(!tl && bl) 
                prefabTerrainToInstantiate = tab3Right[2];                                
            if(!tl && !bl) 
                prefabTerrainToInstantiate = tab3Right[3];                                                                              
        }
        //2 possibilites
        if (t && r && !l && !b){
            // For an L-shaped cell, only the corner between its two filled sides is checked.
            if(tr) 
                prefabTerrainToInstantiate = tab2TopRight[0];
            else
                prefabTerrainToInstantiate = tab2TopRight[1];
        }
        
        if (t && !r && l && !b){
            if(tl) 
                prefabTerrainToInstantiate = tab2TopLeft[0];
            else
                prefabTerrainToInstantiate = tab2TopLeft[1];
        }

        if (!t && !r && l && b){
            if(bl) 
                prefabTerrainToInstantiate = tab2BotLeft[0];
            else
                prefabTerrainToInstantiate = tab2BotLeft[1];
        }
        
        if (!t && r && !l && b){
            if(br) 
                prefabTerrainToInstantiate = tab2BotRight[0];
            else
                prefabTerrainToInstantiate = tab2BotRight[1];
        }

        // Straight pieces: left-right gives tab2[0], top-bottom gives tab2[1]; corners do not
        // matter.
        if (!t && r && l && !b)
            prefabTerrainToInstantiate = tab2[0];
        if (t && !r && !l && b)
            prefabTerrainToInstantiate = tab2[1];
            
        //1 possibilite
        if (!t && !r && l && !b)
            prefabTerrainToInstantiate = tab1[0];
        // tab1[1] serves both a cell whose only neighbour is above and, in the next case, a cell
        // with no neighbours at all.
        if (t && !r && !l && !b)
            prefabTerrainToInstantiate = tab1[1];
        if (!t && r && !l && !b)
            prefabTerrainToInstantiate = tab1[2];   
        if (!t && !r && !l && b)
            prefabTerrainToInstantiate = tab1[3];        
        if (!t && !r && !b && !l)
            prefabTerrainToInstantiate = tab1[1];
        //instancie en enfant
        if (prefabTerrainToInstantiate != null){
            // Created as a child of the cell, so DestroyChildren on that cell removes it, and
            // childCount reflects whether the cell is filled.
            Instantiate(prefabTerrainToInstantiate, instPosOffset, Quaternion.identity, parent);
        }else{
            // The log appends the flags in the order t, r, b, l, tl, tr, br, bl. Since every side
            // combination is matched above, this runs only when the chosen array element is null.
            Debug.LogError("Erreur d'instanciation de terrain : " + prefabTerrainToInstantiate + t + r + b + l + tl + tr + br + bl);
        }
    }
    
    /// <summary>
    /// Opens or closes the item panel and makes this object's own transform the selected cell.
    /// </summary>
    void ClicOnPlacementScript(){
        //utilisé lors du clic sur un tilemapPlacement
        //permet d'afficher le panel de selection d'items
        ps.ShowPanelObjects();
        ps.emplacementSelected = transform;
    }


}
