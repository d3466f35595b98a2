/*
 * Runs one demon on a tile: Awake calls Initialize, which caches the child objects (child 0 is the
 * rotation indicator, child 1 the reload meter, child 2 the animated sprite) and resets the reload
 * counter. UpdateTarget clears the old registrations, sets facing, lets the virtual
 * FillTargetTiles fill the arrays and registers the demon on each target tile. Each turn,
 * UpdateReload advances turnsSinceLastFired, and CheckAndFire fires only once that count passes
 * reloadTimer and a non-exit target tile holds an eligible neighbor. Fire hands each such neighbor
 * a destination from FindTileToPushTo and sets it moving through AffectNeighbor.
 */
using System.Collections.Generic;
using UnityEngine;

public class Demon_Controller : MonoBehaviour
{
    public enum DemonType
    {
        NOT_A_DEMON = -1,
        DEMON_PUSH,
        DEMON_SPRING,
        DEMON_ATTRACT,
        /// <summary>
        /// Equals 3, the number of real demon types, because the values after NOT_A_DEMON start at
        /// 0.
        /// </summary>
        NUM_DEMONS,
    }

    public Sprite activationSprite;
    public Sprite areaSprite;
    public Sprite targetSprite;
    [HideInInspector]
    public DemonType type;
    [HideInInspector]
    public float age;
    [HideInInspector]
    public bool reloading;
    [HideInInspector]
    public Tile_Controller tile;
    [HideInInspector]
    public Tile_Controller pushToTile;
    [HideInInspector]
    public Tile_Controller exit;
    [HideInInspector]
    public Transform rotationIndicator;
    [HideInInspector]
    public Material directionChevron;
    [HideInInspector]
    public List<Neighbor_Controller> enemies;
    [HideInInspector]
    public float percentReloaded;
    [HideInInspector]
    public Material reloadMaterial;
    [HideInInspector]
    public GameObject childSprite;
    [HideInInspector]
    public bool triggered;
    [HideInInspector]
    public bool willTrigger;

    public Tile_Controller[] targetTiles;

    public int reloadTimer = 3;
    public int effectiveRange = 3;
    public int pushDistance = 5;
    public int cost = 1;
    public int sellValue = 1;

    public Tile_Controller[] pushThroughTiles;

    public Color primary = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    public BuildGUI_Editor.RotateDirection directionIfPrePlaced = BuildGUI_Editor.RotateDirection.UP;

    [HideInInspector]
    public int turnsSinceLastFired = 3;
    [HideInInspector]
    public int facing = -1;

    void Awake()
    {
        Initialize();
    }

    public virtual void Initialize() //Gets run at the Start of the game, and also when the shop sells a new demon of this class to you
    {
        // One more than reloadTimer makes IsReloading false at once (4 <= 3 is false with the
        // default 3), so a newly placed demon can fire on its first turn.
        turnsSinceLastFired = reloadTimer + 1;
        rotationIndicator = transform.GetChild(0);
        directionChevron = rotationIndicator.GetComponentInChildren<SpriteRenderer>().material;
        // One slot per tile in range plus one, so the default range of 3 gives 4 slots.
        targetTiles = new Tile_Controller[effectiveRange + 1];
        reloadMaterial = transform.GetChild(1).GetComponent<SpriteRenderer>().material;
        childSprite = transform.GetChild(2).gameObject;
        // A zero percentage redraws the meter without counting a turn; with turnsSinceLastFired at
        // 4 and reloadTimer at 3, val clamps to 1 and the meter shows full.
        UpdateReload(0);
        transform.GetChild(2).GetComponent<Animator>().SetTrigger("GetSummoned");
    }

    public void UpdateTarget(int faceIndex = -1) //decides which side of the Demon is supposed to be in contact with the tile the Demon is on
    {
        // Clears the old registrations first so that tiles don't keep this demon in
        // demonsAffectingTile after it turns.
        if (facing != -1)
        {
            ClearTargetedTiles();
        }

        // With -1 the old targets are cleared and nothing new is registered, but facing keeps its
        // previous value.
        if (faceIndex == -1)
        {
            // Quit
        }
        else
        {
            facing = faceIndex;
            FillTargetTiles();

            if (facing != -1)
            {
                // On an edge tile there is no neighbor in the facing direction, so the indicator
                // aims at the opposite neighbor and is turned 180 degrees; this branch needs that
                // opposite neighbor to exist.
                if (tile.neighbors[facing] != null)
                {
                    rotationIndicator.gameObject.SetActive(true);
                    rotationIndicator.LookAt2D(tile.neighbors[facing].transform.position);
                }
                else
                {
                    int opp = Game_Controller.ReverseDirection(facing);
                    rotationIndicator.gameObject.SetActive(true);
                    rotationIndicator.LookAt2D(tile.neighbors[opp].transform.position);
                    rotationIndicator.Rotate(0, 0, 180);

                }
                // Runs after FillTargetTiles so that the registration uses the newly filled
                // targetTiles.
                UpdateTargetedTiles();
            }
        }
    }

    public void ClearTargetedTiles() // removes the Demon from its targeted tiles and clears the indicators
    {
        foreach (Tile_Controller t in targetTiles)
        {
            if (t != null)
            {
                t.demonsAffectingTile.Remove(this);
            }
        }

        // Push-path indicators are cleared here too, so calling this before refacing also removes
        // the old direction's markers.
        foreach (Tile_Controller t in pushThroughTiles)
        {
            if (t != null)
            {
                t.RemoveIndicator();
            }
        }
    }

    public void UpdateTargetedTiles() //adds the Demon to each tile it targets
    {
        foreach (Tile_Controller t in targetTiles)
        {
            if (t != null)
            {
                t.demonsAffectingTile.Add(this);
            }
        }
    }

    public virtual void FillTargetTiles() //describes which tiles the Demon sees
    {
    }

    public void SetSprites()
    {
        // Push-path tiles other than the demon's own tile get the area sprite first; target tiles
        // then get the activation sprite, and pushToTile gets the target sprite last, so it is the
        // final indicator set on that tile.
        foreach (Tile_Controller p in pushThroughTiles)
        {
            if (p != null)
            {
                if (p != tile)
                {
                    p.SetIndicator(areaSprite, primary, 1);
                    p.RotateIndicatorToFaceTile(pushToTile);
                }
            }
        }

        foreach (Tile_Controller t in targetTiles)
        {
            if (t != null)
            {
                if (!t.isObstacle && t != tile)
                {
                    t.SetIndicator(activationSprite, primary, 1);
                    t.RotateIndicatorToFaceTile(pushToTile);
                }
            }
        }
        pushToTile.SetIndicator(targetSprite, primary, 1);
    }

    /// <summary>
    /// Clears only the pushThroughTiles indicators; any indicators on target tiles outside that
    /// array are left as they are.
    /// </summary>
    public void RemoveSprites() //when the Demon stops viewing certain tiles (activation, push area, etc)
    {
        foreach (Tile_Controller p in pushThroughTiles)
        {
            if (p != null)
            {
                p.RemoveIndicator();
            }
        }
    }

    // Update is called once per frame
    void Update() //check to see if the Demon is supposed to trigger or not
    {
        // A demon that is placed in the scene has no tile at first, so it takes the nearest one on
        // its first frame.
        if (tile == null)
        {
            FindTile();
        }

        if (!Game_Controller.instance.paused)
        {
            age += Time.deltaTime;
        }

        if (facing == -1)
        {
            if (rotationIndicator.gameObject.activeSelf)
            {
                rotationIndicator.gameObject.SetActive(false);
            }
        }

        if (reloading)
        {
            Color gray = new Color(0.4f, 0.4f, 0.4f, 1.0f);
            childSprite.GetComponent<Renderer>().material.color = gray;
            directionChevron.color = Color.gray;
        }
        else
        {

            // Restores white only once, when the chevron is not already white, instead of
            // rewriting the materials every frame; percentReloaded also jumps to 1 here.
            if (directionChevron.color != Color.white)
            {
                childSprite.GetComponent<Renderer>().material.color = Color.white;
                percentReloaded = 1;
                directionChevron.color = Color.white;
            }
        }
    }


    void FindTile() //If the demon isn't committed to a tile (ex: it's pre-placed into the level) find the tile it needs to go on
    {
        Debug.Log("Pre-placed turret - finding tile");
        Vector2 pos = gameObject.transform.position;
        float minDistance = float.PositiveInfinity;
        Tile_Controller minTile = null;

        // Linear nearest search; on a tie the earlier tile in allTiles wins.
        foreach (Tile_Controller t in Game_Controller.instance.allTiles)
        {
            var distance = Vector2.Distance(pos, t.gameObject.transform.position);

            if (distance < minDistance)
            {
                minDistance = distance;
                minTile = t;
            }
        }

        tile = minTile;
        // If allTiles is empty, minTile stays null and this line throws.
        tile.turret = gameObject;
        Game_Controller.instance.allDemons.Add(gameObject);

        // Puts the demon in the list for its type so that it is counted in the same way as a
        // bought demon.
        if (type == DemonType.DEMON_PUSH)
        {
            Game_Controller.instance.pushDemons.Add(gameObject);
        }
        if (type == DemonType.DEMON_ATTRACT)
        {
            Game_Controller.instance.pullDemons.Add(gameObject);
        }
        if (type == DemonType.DEMON_SPRING)
        {
            Game_Controller.instance.throwDemons.Add(gameObject);
        }

        // A RotateDirection other than the four handled below leaves -1, so UpdateTarget only
        // clears the targets and sets no facing.
        int rotationIndex = -1;
        if (directionIfPrePlaced == BuildGUI_Editor.RotateDirection.UP)
        {
            rotationIndex = Game_Controller.upIndex;
        }
        if (directionIfPrePlaced == BuildGUI_Editor.RotateDirection.DOWN)
        {
            rotationIndex = Game_Controller.downIndex;
        }
        if (directionIfPrePlaced == BuildGUI_Editor.RotateDirection.LEFT)
        {
            rotationIndex = Game_Controller.leftIndex;
        }
        if (directionIfPrePlaced == BuildGUI_Editor.RotateDirection.RIGHT)
        {
            rotationIndex = Game_Controller.rightIndex;
        }
        UpdateTarget(rotationIndex);

    }

    public void UpdateReload(float percentage = 0) //How long since the Demon last fired
    {
        // The meter fraction is turns divided by reloadTimer, clamped to 0..1: with reloadTimer 3,
        // the values 0, 1, 2 and 3 turns give 0, 0.33, 0.67 and 1, running from red to yellow.
        var val = Mathf.Clamp01(turnsSinceLastFired / (float)reloadTimer);
        Color col = Color.Lerp(Color.red, Color.yellow, val);

        reloadMaterial.SetFloat("_Cutoff", val);
        reloadMaterial.SetColor("_Color", col);
        // Only a positive percentage counts a turn, and the meter shows the value from before the
        // increment; after Fire sets the count to 0, four counted turns bring it to 4, and only
        // then does IsReloading return false with reloadTimer 3.
        if (percentage > 0)
        {
            percentReloaded = val;
            turnsSinceLastFired++;
        }
    }
    public void CheckAndFire() //Does the Demon have everything it needs to throw neighbors (able to fire)?
    {
        if (FireCondition())
        {
            Fire();
        }
    }

    private bool FireCondition() //Is the demon able to fire?
    {
        // Also sets the reloading flag as a side effect, and Update uses that flag to gray the
        // sprites.
        if (!IsReloading())
        {
            reloading = false;
            var count = 0;
            foreach (Tile_Controller t in targetTiles)
            {
                if (t != null)
                {
                    // Neighbors standing on exit tiles are never counted, and the same check
                    // appears in Fire; neighbors that JustPushed reports true for are not counted
                    // either.
                    if (!t.isExit)
                        foreach (Neighbor_Controller n in t.currentNeighbors)
                        {
                            if (n != null)
                            {
                                if (!n.JustPushed())
                                {
                                    count++;
                                }
                            }
                        }
                }
            }
            return count > 0;
        }
        else
        {
            reloading = true;
            return false;
        }
    }

    public bool IsReloading()
    {
        return turnsSinceLastFired <= reloadTimer;
    }

    private void Fire() //get a list of eligible neighbors on the targeted tiles, push each of them, and set the Demon to reloading
    {
        // A neighbor can stand on more than one target tile, so the Contains check pushes it only
        // once.
        enemies.Clear();
        childSprite.GetComponent<Animator>().SetTrigger("Attack");
        foreach (Tile_Controller t in targetTiles)
        {
            if (t != null)
            {
                if (!t.isExit)
                    foreach (Neighbor_Controller n in t.currentNeighbors)
                    {
                        if (n != null)
                        {
                            if (!n.JustPushed())
                            {
                                if (!enemies.Contains(n))
                                {
                                    enemies.Add(n);
                                }
                            }
                        }
                    }
            }
        }
        // Neighbors are pushed in reverse of the order they were collected, so those on later
        // target tiles are handled first.
        enemies.Reverse();

        foreach (Neighbor_Controller n in enemies)
        {
            // Each neighbor gets its destination from the tile it currently stands on, not from
            // the demon's own tile.
            Tile_Controller pushToTile = FindTileToPushTo(n.currentTile);
            AffectNeighbor(n, pushToTile);
        }

        reloading = true;
        gameObject.GetComponent<AudioSource>().Play();
        // Restarts the reload cycle at 0, and UpdateReload(0) redraws the meter as empty and red.
        turnsSinceLastFired = 0;
        percentReloaded = 0;
        UpdateReload(0);
    }

    public virtual Tile_Controller FindTileToPushTo(Tile_Controller t) //Find what tile the neighbor is trying to travel to
    {
        // If t is not in pushThroughTiles, startIndex stays 0 and the search below begins at index
        // 1.
        var startIndex = 0;
        Tile_Controller tileToPushTo = pushToTile;
        for (int i = 0; i < pushThroughTiles.Length; i++)
        {
            if (t.Equals(pushThroughTiles[i]))
            {
                startIndex = i;
                break;
            }
        }
        // Returns the first later tile that is an exit or passes DemonCanFireOnTile, and otherwise
        // the demon's pushToTile; for example, with t at index 2 and an exit at index 4, this
        // returns index 4.
        for (int i = startIndex + 1; i < pushThroughTiles.Length; i++)
        {
            Tile_Controller tr = pushThroughTiles[i];
            if (tr != null)
            {
                if (tr.isExit || tr.DemonCanFireOnTile(this))
                {

                    tileToPushTo = tr;
                    break;
                }
            }
        }
        return tileToPushTo;
    }
    public virtual void AffectNeighbor(Neighbor_Controller neighbor, Tile_Controller tileToPushTo) //sets the neighbor up to be pushed toward the given tile
    {
        // A demon at the destination that this push sets off is flagged now and stored on the
        // neighbor.
        var triggeredDemon = tileToPushTo.GetTriggeredDemon(this);
        if (triggeredDemon != null)
        {
            triggeredDemon.willTrigger = true;
        }
        neighbor.demonToTrigger = triggeredDemon;
        neighbor.beingPushed = true;
        neighbor.numTilesThisTurn = 0;
        // A pushed neighbor moves at 2.5 times its default rate, so a defaultRate of 2 becomes 5.
        neighbor.rate = neighbor.defaultRate * 2.5f;
        // When this demon was set off by another one, its trigger flags are reset here so they
        // don't carry over to its next push.
        if (triggered) //just trigger this one demon from moving so it doesn't do other stuff.
        {
            Debug.Log("triggering, can still move: " + neighbor.AtEndOfTurn());
            neighbor.numTilesThisTurn = 0;
            Debug.Log("triggering, can still move after setting target: " + neighbor.AtEndOfTurn());
            triggered = false;
            willTrigger = false;
        }
        // The start and goal are recorded last, after the movement fields are set.
        neighbor.pushedFromTile = neighbor.closestTile;
        neighbor.pushGoal = tileToPushTo;
    }

    private void OnMouseDown() //click down on the Demon! (Only happens when a GUI is already open - see Tile_Controller.ClickTile())
    {
        tile.ClickTile();
    }

    private void OnMouseUpAsButton() //release click on the Demon! (Only happens when a GUI is already open - see Tile_Controller.ReleaseTile())
    {
        tile.ReleaseTile();
    }

    private void OnDrawGizmos()
    {
    }
}
