/*
 * Recolors a tile's sprites each frame to match its Tile_Controller flags, in edit mode too. When
 * the Game_Controller renders floor tiles, or none is found, the main sprite is shown tinted by
 * the tile's state and the shading sprite is hidden. Otherwise the main sprite is hidden and the
 * shading sprite shows a translucent tint on neighbor-path tiles. Each color change builds a new
 * material, so the last applied colors are cached to skip rebuilding when nothing changed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Tile_MaterialController : MonoBehaviour {
  public Tile_Controller tile;
  public Color defaultColor;
  public Color hoverColor;
  public Color pathColor;
  public Color neighborPathColor;
  public Color exitColor;
  public Color startColor;
  public Color endColor;
  public Color obstacleColor;
  public Color wallColor;
  private Color oldColor;
  private Color oldPathIndicatorColor;
  private Color defaultPathIndicatorColor;
  private Renderer rend;
  private Renderer rendFloorShading;
  private Game_Controller gc;
  // Use this for initialization
  void Start() {
    tile = gameObject.GetComponent<Tile_Controller>();
    // Relies on child order: child 1 is the tile sprite and child 2 the floor shading sprite.
    rend = tile.gameObject.transform.GetChild( 1 ).GetComponent<SpriteRenderer>();
    rendFloorShading = tile.gameObject.transform.GetChild( 2 ).GetComponent<SpriteRenderer>();
    defaultColor = Color.white;
    hoverColor = new Color( .6f, .4f, .1f );
    pathColor = new Color( .8f, .6f, .6f );
    neighborPathColor = new Color( 1f, .8f, .8f );
    exitColor = new Color( 1f, 1f, 0f );
    startColor = new Color( .2f, 1f, .2f );
    endColor = new Color( .6f, .3f, .8f );
    obstacleColor = new Color( .4f, .4f, .4f );
    wallColor = Color.black;
    // Seeding from the current material means no new material is built on the first frame if the
    // sprite already shows the computed color.
    oldColor = rend.sharedMaterial.color;
  }

  // Update is called once per frame
  void Update() {
    // The lookup repeats every frame until an object tagged GameController exists; until then
    // tiles render in floor-tile mode.
    if( gc == null ) {
      GameObject gcObject = GameObject.FindGameObjectWithTag( "GameController" );
      if( gcObject != null ) {
        gc = gcObject.GetComponent<Game_Controller>();
      }
    }
    // Reset each frame so a tile whose flags were cleared returns to white.
    defaultColor = Color.white;
    defaultPathIndicatorColor = Color.white;
    if( gc == null || gc.renderFloorTiles ) {
      bool showTile = true;
      if( !rend.gameObject.activeSelf ) {
        rend.gameObject.SetActive( true );
      }
      if( rendFloorShading.gameObject.activeSelf ) {
        rendFloorShading.gameObject.SetActive( false );
      }

      // Each state should allow easy color selection or object insertion, while
      // still preserving the ability to make some loop/function creations easier.
      if( tile != null ) {
        // Later checks overwrite earlier ones, so precedence is wall, obstacle, end, start, exit,
        // main path, then neighbor path; a tile both on the main path and a wall shows black.
        if( tile.isNeighborPath ) {
          defaultColor = neighborPathColor;
        }
        if( tile.isMainPath ) {
          defaultColor = pathColor;
        }
        if( tile.isExit ) {
          defaultColor = exitColor;
        }
        if( tile.isStart ) {
          defaultColor = startColor;
        }
        if( tile.isEnd ) {
          defaultColor = endColor;
        }
        if( tile.isObstacle ) {
          defaultColor = obstacleColor;
        }
        if( tile.isWall ) {
          defaultColor = wallColor;
        }

        if( defaultColor != oldColor ) {
          // Copying into a new material and assigning it gives this renderer its own material, so
          // other tiles sharing the original are not recolored.
          Material m = new Material( rend.sharedMaterial );
          m.shader = Shader.Find( "Sprites/Default" );
          oldColor = defaultColor;
          m.color = defaultColor;
          rend.sharedMaterial = m;

          if( showTile ) {
            rend.gameObject.SetActive( true );
          } else {
            rend.gameObject.SetActive( false );
          }
        }
      }

    }
    else {
      if( rend.gameObject.activeSelf ) {
        rend.gameObject.SetActive( false );
      }
      if( rendFloorShading.gameObject.activeSelf ) {
        rendFloorShading.gameObject.SetActive( false );
      }
      if( tile.isNeighborPath ) {
        // Alpha .25 keeps the shading translucent over the floor beneath.
        defaultPathIndicatorColor = new Color( 1.0f, .5f, .4f, .25f );
        if( !rendFloorShading.gameObject.activeSelf ) {
          rendFloorShading.gameObject.SetActive( true );
        }
      }
      if( tile.isMainPath ) {
        // Main-path tiles never show shading, even when also flagged as neighbor path.
        rendFloorShading.gameObject.SetActive( false );
      }
      if( !tile.isNeighborPath && !tile.isMainPath ) {
        if( rendFloorShading.gameObject.activeSelf ) {
          rendFloorShading.gameObject.SetActive( false );
        }
      }

      // Tracked apart from oldColor, so the floor is rebuilt if its state changed while hidden.
      if( defaultPathIndicatorColor != oldPathIndicatorColor ) {
        Material m = new Material( rendFloorShading.sharedMaterial );
        m.shader = Shader.Find( "Sprites/Default" );
        oldPathIndicatorColor = defaultPathIndicatorColor;
        m.color = defaultPathIndicatorColor;
        rendFloorShading.sharedMaterial = m;
      }
    }
  }
}
