/*
 * Picks the wall tile for a Tilemap cell from which of its eight neighbouring cells are filled.
 * GetAutoTile reads the four side neighbours to choose a tile array, then reads the relevant
 * diagonal neighbours to choose an index in it. SwitchTilesAround runs GetAutoTile again for each
 * neighbour of a changed cell and writes the result to the map. Cells listed in listTilesMano
 * still count as neighbours but are never re-tiled. wallMap is fetched from the EditorTest
 * component in Start, so no method here works before Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Tilemaps;


public class AutoWall : MonoBehaviour {

	/// <summary>
	/// Used when all four sides are filled. It is indexed by the sixteen patterns of the four
	/// diagonals, so it needs sixteen entries (0 to 15).
	/// </summary>
	public Tile[] tab4;
	/// <summary>
	/// Each tab3 array needs four entries, and its suffix names the one side that is empty.
	/// </summary>
	public Tile[] tab3Bot;
	public Tile[] tab3Left;
	public Tile[] tab3Right;
	public Tile[] tab3Top;
	/// <summary>
	/// Each tab2 corner array needs two entries and serves two filled adjacent sides. Entry 0 is
	/// used when the diagonal between those sides is filled, and entry 1 when it is not.
	/// </summary>
	public Tile[] tab2BotLeft;
	public Tile[] tab2BotRight;
	public Tile[] tab2TopRight;
	public Tile[] tab2TopLeft;
	public Tile[] tab2;
	/// <summary>
	/// Single-neighbour shapes: 0 is right, 1 is left, 2 is below and 3 is above.
	/// </summary>
	public Tile[] tab1;

	private Tilemap wallMap;

	/// <summary>
	/// Positions that SwitchTilesAround must not overwrite. AddTileMano keeps the entries unique.
	/// </summary>
	public List<Vector3Int> listTilesMano;

	// Use this for initialization
	void Start () {
		wallMap = GetComponent<EditorTest>().wallMap;
	}
		
	/// <summary>
	/// Returns the matching tile but does not place it. Neighbours are tested with isThereATile, so
	/// manual tiles count as walls too. The side patterns below cover all sixteen cases, so a tile
	/// is always picked, provided each array is long enough for its index.
	/// </summary>
	public Tile GetAutoTile(Vector3Int tilePosition)
	{
		Tile currentTile = null;

		bool top = false;
		bool right = false;
		bool bot = false;
		bool left = false;

		bool topLeft = false;
		bool topRight = false;
		bool botRight = false;
		bool botLeft = false;

		// The four sides are read first, then the four diagonals. z stays the same, so only one
		// layer is read.
		Vector3Int checkTile = new Vector3Int(tilePosition.x, tilePosition.y + 1, tilePosition.z);

		if (isThereATile(checkTile))
		{
			top = true;
		}

		checkTile = new Vector3Int(tilePosition.x + 1, tilePosition.y, tilePosition.z);

		if (isThereATile(checkTile))
		{
			right = true;
		}

		checkTile = new Vector3Int(tilePosition.x, tilePosition.y - 1, tilePosition.z);

		if (isThereATile(checkTile))
		{
			bot = true;
		}

		checkTile = new Vector3Int(tilePosition.x - 1, tilePosition.y, tilePosition.z);

		if (isThereATile(checkTile))
		{
			left = true;
		}

		checkTile = new Vector3Int(tilePosition.x - 1, tilePosition.y + 1, tilePosition.z);

		if (isThereATile(checkTile))
		{
			topLeft = true;
		}

		checkTile = new Vector3Int(tilePosition.x + 1, tilePosition.y + 1, tilePosition.z);

		if (isThereATile(checkTile))
		{
			topRight = true;
		}

		checkTile = new Vector3Int(tilePosition.x + 1, tilePosition.y - 1, tilePosition.z);

		if (isThereATile(checkTile))
		{
			botRight = true;
		}

		checkTile = new Vector3Int(tilePosition.x - 1, tilePosition.y - 1, tilePosition.z);

		if (isThereATile(checkTile))
		{
			botLeft = true;
		}

		// The side-pattern blocks exclude each other, so exactly one of them assigns currentTile.
		if (top && right && left && bot)
		{
			// Each of the sixteen combinations of topLeft, topRight, botRight and botLeft appears
			// once, and not in index order. For example, only topLeft and botRight filled gives
			// tab4[14].
			if(topLeft && topRight && botRight && botLeft)
			{
				currentTile = tab4[15];
			}

			if(topLeft && topRight && botRight && !botLeft)
			{
				currentTile = tab4[0];
			}

			if(topLeft && topRight && !botRight && !botLeft)
			{
				currentTile = tab4[1];
			}

			if(topLeft && !topRight && !botRight && !botLeft)
			{
				currentTile = tab4[2];
			}

			if(!topLeft && !topRight && !botRight && !botLeft)
			{
				currentTile = tab4[3];
			}

			if(!topLeft && topRight && botRight && botLeft)
			{
				currentTile = tab4[4];
			}

			if(!topLeft && topRight && botRight && !botLeft)
			{
				currentTile = tab4[5];
			}

			if(!topLeft && topRight && !botRight && !botLeft)
			{
				currentTile = tab4[6];
			}

			if(topLeft && !topRight && botRight && botLeft)
			{
				currentTile = tab4[7];
			}

			if(topLeft && !topRight && !botRight && botLeft)
			{
				currentTile = tab4[8];
			}

			if(!topLeft && !topRight && botRight && !botLeft)
			{
				currentTile = tab4[9];
			}

			if(topLeft && topRight && !botRight && botLeft)
			{
				currentTile = tab4[10];
			}

			if(!topLeft && !topRight && botRight && botLeft)
			{
				currentTile = tab4[11];
			}

			if(!topLeft && !topRight && !botRight && botLeft)
			{
				currentTile = tab4[12];
			}

			if(!topLeft && topRight && !botRight && botLeft)
			{
				currentTile = tab4[13];
			}

			if(topLeft && !topRight && botRight && !botLeft)
			{
				currentTile = tab4[14];
			}

		}

		// With one side empty, only the two diagonals between the filled sides matter. For
		// example, with bottom empty, topLeft filled and topRight empty, the tile is tab3Bot[2].
		if(top && right && left && !bot)
		{
			if(topLeft && topRight)
			{
				currentTile = tab3Bot[0];
			}
			if(!topLeft && topRight)
			{
				currentTile = tab3Bot[1];
			}
			if(topLeft && !topRight)
			{
				currentTile = tab3Bot[2];
			}
			if(!topLeft && !topRight)
			{
				currentTile = tab3Bot[3];
			}
		}

		if(top && right && !left && bot)
		{
			if(topRight && botRight)
			{
				currentTile = tab3Left[0];
			}
			if(topRight && !botRight)
			{
				currentTile = tab3Left[1];
			}
			if(!topRight && botRight)
			{
				currentTile = tab3Left[2];
			}
			if(!topRight && !botRight)
			{
				currentTile = tab3Left[3];
			}
		}

		if(top && !right && left && bot)
		{
			if(topLeft && botLeft)
			{
				currentTile = tab3Right[0];
			}
			if(topLeft && !botLeft)
			{
				currentTile = tab3Right[1];
			}
			if(!topLeft && botLeft)
			{
				currentTile = tab3Right[2];
			}
			if(!topLeft && !botLeft)
			{
				currentTile = tab3Right[3];
			}
		}

		if(!top && right && left && bot)
		{
			if(botRight && botLeft)
			{
				currentTile = tab3Top[0];
			}
			if(botRight && !botLeft)
			{
				currentTile = tab3Top[1];
			}
			if(!botRight && botLeft)
			{
				currentTile = tab3Top[2];
			}
			if(!botRight && !botLeft)
			{
				currentTile = tab3Top[3];
			}
		}

		// With two adjacent sides filled, only the diagonal between them matters.
		if(top && right && !left && !bot)
		{
			if(topRight)
			{
				currentTile = tab2TopRight[0];
			}
			else
			{
				currentTile = tab2TopRight[1];
			}
		}

		if(top && !right && left && !bot)
		{
			if(topLeft)
			{
				currentTile = tab2TopLeft[0];
			}
			else
			{
				currentTile = tab2TopLeft[1];
			}
		}

		if(!top && !right && left && bot)
		{
			if(botLeft)
			{
				currentTile = tab2BotLeft[0];
			}
			else
			{
				currentTile = tab2BotLeft[1];
			}
		}

		if(!top && right && !left && bot)
		{
			if(botRight)
			{
				currentTile = tab2BotRight[0];
			}
			else
			{
				currentTile = tab2BotRight[1];
			}
		}

		// Opposite sides ignore the diagonals: left with right gives tab2[0], and top with bottom
		// gives tab2[1].
		if(!top && right && left && !bot)
		{
			currentTile = tab2[0];
		}

		if(top && !right && !left && bot)
		{
			currentTile = tab2[1];
		}

		if(!top && right && !left && !bot)
		{
			currentTile = tab1[0];
		}

		if(!top && !right && left && !bot)
		{
			currentTile = tab1[1];
		}

		if(!top && !right && !left && bot)
		{
			currentTile = tab1[2];
		}

		if(top && !right && !left && !bot)
		{
			currentTile = tab1[3];
		}

		// An isolated cell reuses the tile for the top-only shape.
		if(!top && !right && !bot && !left)
		{
			currentTile = tab1[3];
		}

		return currentTile;
		
	}

	/// <summary>
	/// Any tile counts here, automatic or manual.
	/// </summary>
	private bool isThereATile(Vector3Int posToCheck)
	{
		bool isTile = false;

		if(wallMap.HasTile(posToCheck))
		{
			isTile = true;
		}

		return isTile;
	}

	/// <summary>
	/// True only for a filled cell that is not listed as manual. List.Contains makes this check
	/// linear in the list length.
	/// </summary>
	private bool isThereAnAutoTile(Vector3Int posToCheck)
	{
		bool isAnAutoTile = false;

		if(wallMap.HasTile(posToCheck) && !listTilesMano.Contains(posToCheck))
		{
			isAnAutoTile = true;
		}

		return isAnAutoTile;
	}

	/// <summary>
	/// Duplicates are ignored, so a single RemoveTileMano call clears a position.
	/// </summary>
	public void AddTileMano(Vector3Int posManoTile)
	{
		if(!listTilesMano.Contains(posManoTile))
		{
			listTilesMano.Add(posManoTile);
		}

	}

	public void RemoveTileMano(Vector3Int posManoTile)
	{
		if(listTilesMano.Contains(posManoTile))
		{
			listTilesMano.Remove(posManoTile);
		}
	}

	/// <summary>
	/// Re-tiles the eight cells around tilePosition but not tilePosition itself. Their shapes read
	/// that cell, so its tile must already be set or cleared on wallMap before this call. Empty and
	/// manual neighbours are left untouched.
	/// </summary>
	public void SwitchTilesAround(Vector3Int tilePosition)
	{
		Vector3Int checkTile = new Vector3Int(tilePosition.x, tilePosition.y + 1, tilePosition.z);
		if (isThereAnAutoTile(checkTile))
		{
			Tile tile = GetAutoTile(checkTile);

			wallMap.SetTile(checkTile, tile);
		}

		checkTile = new Vector3Int(tilePosition.x + 1, tilePosition.y, tilePosition.z);
		if (isThereAnAutoTile(checkTile))
		{
			Tile tile = GetAutoTile(checkTile);

			wallMap.SetTile(checkTile, tile);
		}

		checkTile = new Vector3Int(tilePosition.x, tilePosition.y - 1, tilePosition.z);
		if (isThereAnAutoTile(checkTile))
		{
			Tile tile = GetAutoTile(checkTile);

			wallMap.SetTile(checkTile, tile);
		}

		checkTile = new Vector3Int(tilePosition.x - 1, tilePosition.y, tilePosition.z);
		if (isThereAnAutoTile(checkTile))
		{
			Tile tile = GetAutoTile(checkTile);

			wallMap.SetTile(checkTile, tile);
		}

		checkTile = new Vector3Int(tilePosition.x - 1, tilePosition.y + 1, tilePosition.z);
		if (isThereAnAutoTile(checkTile))
		{
			Tile tile = GetAutoTile(checkTile);

			wallMap.SetTile(checkTile, tile);
		}

		checkTile = new Vector3Int(tilePosition.x + 1, tilePosition.y + 1, tilePosition.z);
		if (isThereAnAutoTile(checkTile))
		{
			Tile tile = GetAutoTile(checkTile);

			wallMap.SetTile(checkTile, tile);
		}

		checkTile = new Vector3Int(tilePosition.x + 1, tilePosition.y - 1, tilePosition.z);
		if (isThereAnAutoTile(checkTile))
		{
			Tile tile = GetAutoTile(checkTile);

			wallMap.SetTile(checkTile, tile);
		}

		checkTile = new Vector3Int(tilePosition.x - 1, tilePosition.y - 1, tilePosition.z);
		if (isThereAnAutoTile(checkTile))
		{
			Tile tile = GetAutoTile(checkTile);

			wallMap.SetTile(checkTile, tile);
		}
	}
}
