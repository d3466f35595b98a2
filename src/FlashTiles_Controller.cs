/*
 * Flashes a chosen set of tiles while the component is enabled. OnEnable builds the list from the
 * single tileToFlash and from the exits, the start paths and the tiles that hold demons, as the
 * flags select, and Update calls Flash on each listed tile every frame. OnDisable only resets
 * isPlayable on tileToFlash, while EndFlashes clears the indicators.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlashTiles_Controller : MonoBehaviour {
    public Tile_Controller tileToFlash;
    public bool enableFlashingTile = true;
    public bool flashExits;
    public bool flashMainPath;
    public bool flashDemons;
    public Color flashColor;
    public float flashFrequency;

    public List<Tile_Controller> tilesToFlash;

    public void OnEnable()
    {
        // The list is rebuilt on each enable; a tile that is found by more than one source is
        // added more than once and flashed more than once per frame.
        tilesToFlash = new List<Tile_Controller>();
        if (tileToFlash != null)
        {
            if (enableFlashingTile)
            {
                // tileToFlash is playable only while this component is enabled, and OnDisable sets
                // it back.
                tileToFlash.isPlayable = true;
            }
            tilesToFlash.Add(tileToFlash);
        }
        if (flashExits)
        {
            foreach (Tile_Controller t in Game_Controller.instance.exits)
            {
                Debug.Log("Added exit: " + t);
                tilesToFlash.Add(t);
            }
        }
        if (flashMainPath)
        {
            foreach (Tile_Controller start in Game_Controller.instance.starts)
            {
                foreach (Tile_Controller t in start.pathToExit)
                {
                    tilesToFlash.Add(t);
                }
            }
        }
        if (flashDemons)
        {
            foreach (Tile_Controller t in Game_Controller.instance.allTiles)
            {
                if (t.turret != null)
                {
                    tilesToFlash.Add(t);
                }
            }
        }
    }

	// Update is called once per frame
	void Update ()
    {
        foreach (Tile_Controller t in tilesToFlash)
        {
            if (t != null)
            {
                t.Flash(flashColor, flashFrequency);
            }
        }
    }

    public void OnDisable()
    {
        if (tileToFlash != null)
        {
            if (enableFlashingTile)
            {
                tileToFlash.isPlayable = false;
            }
        }
    }

    public void EndFlashes()
    {
        foreach (Tile_Controller t in tilesToFlash)
        {
            if (t != null)
            {
                t.RemoveIndicator();
            }
        }
    }
}
