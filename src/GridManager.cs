/*
 * Builds a GridWidth by GridHeight board of Tile instances centred on x, with the EndStairs tile
 * in the middle of the top row. It answers bounds-checked queries that Enemy and PlayerMovement
 * use to occupy, clear and enter tiles. Every frame it recounts unoccupied tiles for the UI. While
 * the grid is complete, it marks one more row for death every tileKillDelay seconds, starting from
 * row 0, and losing code stops this through SetGridComplete(false).
 */
using UnityEngine;

public class GridManager : MonoBehaviour
{
    public int GridWidth = 9;
    public int GridHeight = 7;
    public Color LightTileColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);
    public Color DarkTileColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    public Tile GridTile;
    public Tile EndStairs;
    /// <summary>
    /// Indexed as [column w, row h], which matches world x offset and world z.
    /// </summary>
    private Tile[,] tiles;
    public int clearTileCount;
    private bool gridComplete;
    private bool killTiles;
    private float timer;
    public float tileKillDelay = 30.0f;
    /// <summary>
    /// Index of the next row to remove; it starts at 0, the row nearest the player's start.
    /// </summary>
    private int targetCount;
    public string nextlevel;

	void Start ()
    {
        BuildGrid();
        targetCount = 0;
    }
	
	void Update ()
    {
        ClearTileCount();

        // Each cycle sets a deadline and then removes a row. With delay 30 and the grid built at 0
        // s, row 0 dies just after 30 s and row 1 after about 60 s, because the deadline is reset
        // on the frame after each removal.
        if (gridComplete)
        {
            if (killTiles == false)
            {
                timer = Time.timeSinceLevelLoad + tileKillDelay;
                killTiles = true;
            }
            else if (Time.timeSinceLevelLoad > timer)
            {
                RemoveTiles(targetCount);

                targetCount++;

                killTiles = false;
            }
           
        }
	}

    /// <summary>
    /// Marks every tile whose row equals t for death. Negative t is ignored, and once t reaches
    /// GridHeight no row matches, so nothing happens.
    /// </summary>
    void RemoveTiles(int t)
    {
        if (t > -1)
        {
            for (int w = 0; w < GridWidth; w++)
            {
                for (int h = 0; h < GridHeight; h++)
                {
                    if (h == t)
                    {
                        tiles[w, h].SetDeath(true);
                    }
                }
            }
        }
    }

    void BuildGrid()
    {
        bool flip = false;
        if (GridTile != null)
        {
            tiles = new Tile[GridWidth, GridHeight];
            for (int w = 0; w < GridWidth; w++)
            {
                for (int h = 0; h < GridHeight; h++)
                {
                    Vector3 pos = new Vector3(w, 0, h);
                    // Integer division centres the columns. For example, GridWidth 9 gives offset
                    // 4, so x runs from -4 to 4, which matches the +4 Enemy adds and
                    // PlayerMovement's starting column 4.
                    pos.x = pos.x - (GridWidth / 2);
                    // With the default 9 by 7 size, the stairs tile sits at column 4, row 6, and
                    // gets nextlevel as the scene it will load.
                    if (h == GridHeight - 1 && (w == GridWidth / 2))
                    {
                        tiles[w, h] = Instantiate(EndStairs, pos, Quaternion.identity);
                        tiles[w, h].GetComponent<EndStairs>().LevelToLoad = nextlevel;
                        tiles[w, h].SetAssignment(w, h);
                        tiles[w, h].transform.parent = this.transform;
                    }
                    else
                    {
                        tiles[w, h] = Instantiate(GridTile, pos, Quaternion.identity);
                        tiles[w, h].SetAssignment(w, h);
                    }
                    

                    if (flip)
                    {
                        tiles[w, h].gameObject.GetComponent<MeshRenderer>().material.color = LightTileColor;
                        flip = false;
                    }
                    else
                    {
                        tiles[w, h].gameObject.GetComponent<MeshRenderer>().material.color = DarkTileColor;
                        flip = true;
                    }

                    tiles[w, h].transform.parent = this.transform;
                }
                // With an even height a column ends on the colour it started with, so flipping
                // makes the next column start opposite and keeps a checkerboard.
                if (GridHeight % 2 == 0)
                {
                    flip = !flip;
                }
            }
            // The removal cycle in Update starts only once a grid was built, which requires a
            // GridTile prefab.
            gridComplete = true;
        }
    }

    /// <summary>
    /// Returns false only for an in-range existing tile that is not occupied; out-of-range or null
    /// entries count as blocked. PlayerMovement moves only on false.
    /// </summary>
    public bool CheckTile(int x, int y)
    {
        if (x < GridWidth && y < GridHeight && x > -1 && y > -1)
        {
            if (tiles[x, y] != null)
            {
                return tiles[x, y].GetOccupied();
            }
            else
            {
                return true;
            }
        }
        else
            return true;
    }

    /// <summary>
    /// Returns null outside the grid; inside, it returns the stored entry, which callers compare
    /// with null to detect a removed tile.
    /// </summary>
    public Tile GetTile(int x, int y)
    {
        if( x < GridWidth && y < GridHeight && x > -1 && y > -1 ) 
            return tiles[x, y];

        return null;
    }

    public void SetTileOccupied( int x, int y )
    {
        if( x < GridWidth && y < GridHeight && x > -1 && y > -1 && tiles[x, y] != null)
            tiles[x, y].SetOccupied( true );
    }

    /// <summary>
    /// Sets the tile's clear field with the same bounds and null checks as SetTileOccupied.
    /// </summary>
    public void ClearTile(int x, int y)
    {
        if (x < GridWidth && y < GridHeight && x > -1 && y > -1 && tiles[x, y] != null)
            tiles[x, y].clear = true;
    }

    /// <summary>
    /// Counts existing tiles that are not occupied and sends the total to the UI under the key
    /// "clearTileCount".
    /// </summary>
    void ClearTileCount()
    {
        clearTileCount = 0;
        for (int w = 0; w < GridWidth; w++)
        {
            for (int h = 0; h < GridHeight; h++)
            {
                if (tiles[w, h] != null && tiles[w, h].GetOccupied() == false)
                {
                    clearTileCount++;
                }
            }
        }
        UIScreenManager.Instance().NotifyDataUpdated("clearTileCount", clearTileCount);
    }

    /// <summary>
    /// Setting this to false stops the row-removal cycle. Lasers and PlayerMovement do this when
    /// the player loses.
    /// </summary>
    public void SetGridComplete(bool g)
    {
        gridComplete = g;
    }
}
