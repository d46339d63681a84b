/*
 * Runs a tile map editor. UI buttons pick a layer (wall, ground or objects) and a mode (draw or
 * erase), and SelectTile applies a click on a grid cell according to both. Wall drawing uses
 * either the picked tile or, in auto-wall mode, the sibling AutoWall component, which supplies the
 * tile, refreshes neighbouring cells and tracks manually placed cells. Ground drawing sets the
 * tile on groundMap and records its position and code in listGround. The tile picker panels open
 * and close by moving their RectTransform, and the wall picker is filled at Start with one button
 * per AutoWall tile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;

public class EditorTest : MonoBehaviour
{
    [Header("PanelRelated")]
    public Transform contentWallTiles;
    public Transform contentGroundTiles;
    public GameObject buttonTile;

    [Header("Tiles")]
    
    public Tile tileSelected;
    public int codeTileSelected;
    public bool autoWall;
    /// <summary>
    /// Holds at most one entry per cell position, kept up to date by AddToListGround.
    /// </summary>
    public List<GroundTile> listGround;
    public Tile groundGreen;

    [Header("Maps")]
    public Tilemap wallMap;
    public Tilemap groundMap;

    [Header("Modes")]
    public map mapSelected;
    public mode modeSelected;

    /// <summary>
    /// Chooses which tilemap a click in SelectTile acts on.
    /// </summary>
    public enum map
	{
        wall, ground, objects
    }

    public enum mode
    {
        draw, erase
    }

    /// <summary>
    /// Starts in wall layer and draw mode with those buttons greyed out. listGround is replaced
    /// with a new empty list, so any entries set in the inspector are discarded.
    /// </summary>
    private void Start() {
        ClicOnWallButton();
        ClicOnDrawButton();
        this.GenerateWallTileMenu();

        listGround = new List<GroundTile>();
    }

    /// <summary>
    /// Replaces any entry already at the same position. For example, painting cell (2,3) with code
    /// 4 and then with code 7 leaves a single entry (2,3) with code 7.
    /// </summary>
    private void AddToListGround(Vector2 pos, int tile) {// ajoute la tile ground à la liste
        GroundTile ground = new GroundTile(pos, tile);

        if (listGround.Exists(x => ground.localPos == x.localPos))// Si il exist déjà on remplace
        {
            listGround.Remove(listGround.Find(x => ground.localPos == x.localPos));
        }
        listGround.Add(ground);
    }

    /// <summary>
    /// The SpriteRenderer is only used on the wall layer, where ActionOnWall toggles it.
    /// </summary>
    public void SelectTile(Vector3Int tilePosition, SpriteRenderer bloc)// selectionne la tile et appelle la bonne fonction en fonction de la couche selectionné ex : si terrain selectionné on rajoute une tile de terrain sinon on appelle rajouter tile de mur
    {
        switch (mapSelected)
        {
            case map.ground:
                this.ActionOnGround(tilePosition);
                break;

            case map.wall:
                this.ActionOnWall(tilePosition, bloc);
                break;

            case map.objects:

                break;
        }
    }

    private void ActionOnGround(Vector3Int tilePosition) {// Choix sur le ground draw/erase
        switch (modeSelected)
        {
            case mode.draw:
                this.SetGroundTile(tilePosition, tileSelected);
                break;

            case mode.erase:
                this.EraseGroundTile(tilePosition);
                break;

        }
    }

    /// <summary>
    /// Draw hides bloc and erase shows it again, so its visibility follows whether a wall has been
    /// set or cleared through this path.
    /// </summary>
    private void ActionOnWall(Vector3Int tilePosition, SpriteRenderer bloc)// Choix sur le mur
    {
        switch (modeSelected)
        {
            case mode.draw:
                this.SetWallTile(tilePosition);
                bloc.enabled = false;
                break;

            case mode.erase:
                this.EraseWallTile(tilePosition);
                bloc.enabled = true;
                break;
        }
    }

    /// <summary>
    /// In auto-wall mode, AutoWall chooses the tile from the cell position. The tile is set before
    /// SwitchTilesAround runs, so the new cell is already on wallMap when its neighbours are
    /// processed, and the cell is then unmarked as manual. In manual mode, the cell is marked
    /// through AddTileMano and gets tileSelected as it is.
    /// </summary>
    private void SetWallTile(Vector3Int tilePosition) {// Draw
        Tile tile = null;
        if (autoWall)
        {
            tile = this.GetComponent<AutoWall>().GetAutoTile(tilePosition);
            wallMap.SetTile(tilePosition, tile);
            this.GetComponent<AutoWall>().SwitchTilesAround(tilePosition);
            this.GetComponent<AutoWall>().RemoveTileMano(tilePosition);
        }
        else
        {
            tile = tileSelected;
            this.GetComponent<AutoWall>().AddTileMano(tilePosition);
            wallMap.SetTile(tilePosition, tile);
        }

    }


    /// <summary>
    /// Clears the cell first so SwitchTilesAround sees it empty, then drops its manual mark.
    /// </summary>
    private void EraseWallTile(Vector3Int tilePosition) {// Erase
        wallMap.SetTile(tilePosition, null);
        this.GetComponent<AutoWall>().SwitchTilesAround(tilePosition);
        this.GetComponent<AutoWall>().RemoveTileMano(tilePosition);
    }

    /// <summary>
    /// Only x and y go into listGround, and z is dropped. The stored code is codeTileSelected, not
    /// anything read from groundTile.
    /// </summary>
    private void SetGroundTile(Vector3Int tilePosition, Tile groundTile) {// Draw le ground
        groundMap.SetTile(tilePosition, groundTile);
        AddToListGround(new Vector2(tilePosition.x, tilePosition.y), codeTileSelected);
    }

    /// <summary>
    /// Cells without a ground tile are left untouched.
    /// </summary>
    private void EraseGroundTile(Vector3Int tilePosition) {// erase ground
        if (groundMap.HasTile(tilePosition))
        {
            groundMap.SetTile(tilePosition, null);

        }

    }

    /// <summary>
    /// Disabling the layer's own button marks it as active. Clearing tileSelected keeps a tile
    /// picked for another layer from being painted here.
    /// </summary>
    public void ClicOnGroundButton() {// selection de la couche terrain
        mapSelected = map.ground;
        GameObject.Find("ButtonGrounds").GetComponent<Button>().interactable = false;
        GameObject.Find("ButtonWalls").GetComponent<Button>().interactable = true;
        GameObject.Find("ButtonObjects").GetComponent<Button>().interactable = true;

        
        tileSelected = null;
    }

    public void ClicOnWallButton() {// selection de la couche mur
        mapSelected = map.wall;
        GameObject.Find("ButtonWalls").GetComponent<Button>().interactable = false;
        GameObject.Find("ButtonGrounds").GetComponent<Button>().interactable = true;
        GameObject.Find("ButtonObjects").GetComponent<Button>().interactable = true;

        
        tileSelected = null;
    }

    public void ClicOnObjectButton() {
        mapSelected = map.objects;
        GameObject.Find("ButtonObjects").GetComponent<Button>().interactable = false;
        GameObject.Find("ButtonWalls").GetComponent<Button>().interactable = true;
        GameObject.Find("ButtonGrounds").GetComponent<Button>().interactable = true;

        
    }

    /// <summary>
    /// Same pattern for modes: the active mode's button is disabled and the other one enabled.
    /// </summary>
    public void ClicOnDrawButton() {
        modeSelected = mode.draw;
        GameObject.Find("ButtonDraw").GetComponent<Button>().interactable = false;
        GameObject.Find("ButtonErase").GetComponent<Button>().interactable = true;
    }

    public void ClicOnEraseButton() {
        modeSelected = mode.erase;
        GameObject.Find("ButtonErase").GetComponent<Button>().interactable = false;
        GameObject.Find("ButtonDraw").GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// The objects layer opens no panel.
    /// </summary>
    public void OpenPanelTiles()// bouton choix tile -> ouvre bon panel en fonction du layer selectionnée
    {
        if(mapSelected == map.wall)
        {
            OpenTheWallTilePanel();

        }
        if (mapSelected == map.ground)
        {
            this.OpenTheGroundTilePanel();

        }
    }

    /// <summary>
    /// The panel's RectTransform sits three parents above the content transform. Opening moves it
    /// to (0,0), and the Close methods move it back to (-1440,1440).
    /// </summary>
    private void OpenTheWallTilePanel() {//bouge le panel (ouvrir et fermer c'est deplacer le panel)
        contentWallTiles.parent.parent.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    private void CloseTheWallTilePanel() {// re bouger le panel
        contentWallTiles.parent.parent.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1440, 1440);
    }

    private void OpenTheGroundTilePanel() {
        contentGroundTiles.parent.parent.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    private void CloseTheGroundTilePanel() {
        contentGroundTiles.parent.parent.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1440, 1440);
    }

    /// <summary>
    /// tileSelected is kept but ignored by SetWallTile while autoWall is true.
    /// </summary>
    public void ClicOnAutoWallTile() {//Changment pour autowall

        autoWall = true;
        this.CloseTheWallTilePanel();

    }

    /// <summary>
    /// Picking a wall tile turns auto-wall off, while picking a ground tile leaves autoWall as it
    /// was. A type matching neither case changes nothing.
    /// </summary>
    public void ClicOnTile(Tile tile, ButtonTile.tileType type, int code)// Changement pour tile normale et ferme le panel automatiquement
    {

        switch (type)
        {
            case ButtonTile.tileType.wall:
                autoWall = false;
                tileSelected = tile;
                codeTileSelected = code;
                this.CloseTheWallTilePanel();
                break;

            case ButtonTile.tileType.ground:
                this.tileSelected = tile;
                codeTileSelected = code;
                this.CloseTheGroundTilePanel();
                break;

        }

    }

    /// <summary>
    /// Concatenates AutoWall's tile arrays in this fixed order. Each button's code is its index in
    /// the combined list, so if tab1 holds 3 tiles, the first tab2 tile gets code 3.
    /// </summary>
    private void GenerateWallTileMenu() {// ajoute toutes les tiles de mur en bouton dans le panel

        List<Tile> allWall = new List<Tile>();
        allWall.AddRange(this.GetComponent<AutoWall>().tab1);
        allWall.AddRange(this.GetComponent<AutoWall>().tab2);
        allWall.AddRange(this.GetComponent<AutoWall>().tab2BotLeft);
        allWall.AddRange(this.GetComponent<AutoWall>().tab2BotRight);
        allWall.AddRange(this.GetComponent<AutoWall>().tab2TopLeft);
        allWall.AddRange(this.GetComponent<AutoWall>().tab2TopRight);
        allWall.AddRange(this.GetComponent<AutoWall>().tab3Bot);
        allWall.AddRange(this.GetComponent<AutoWall>().tab3Left);
        allWall.AddRange(this.GetComponent<AutoWall>().tab3Right);
        allWall.AddRange(this.GetComponent<AutoWall>().tab3Top);
        allWall.AddRange(this.GetComponent<AutoWall>().tab4);

        int i = 0;
        foreach (Tile t in allWall)
        {
            GameObject buttonTileIns = Instantiate(buttonTile, contentWallTiles);
            // The first child of the button prefab carries the Image that shows the tile's sprite.
            buttonTileIns.transform.GetChild(0).GetComponent<Image>().sprite = t.sprite;
            buttonTileIns.GetComponent<ButtonTile>().tile = t;
            buttonTileIns.GetComponent<ButtonTile>().code = i;
            i++;
        }
    }

}

[System.Serializable]// permet à la class d'etre serialisable dans le unity editor
public class GroundTile
{
    /// <summary>
    /// Set from the cell's x and y in SetGroundTile, and compared with Vector2 == when replacing
    /// entries.
    /// </summary>
    public Vector2 localPos;
    public int code;

    public GroundTile(Vector2 pos, int _code) {
        this.localPos = pos;
        this.code = _code;

    }
}

public class WallTile
{
    Vector2 localPos;
    int code;

    public WallTile() {


    }
}
