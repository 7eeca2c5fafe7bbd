/*
 * Base board tile. It holds the tile's grid, coordinate, type and color, and manages highlight and
 * targeted overlay sprites whose state also switches the decal animator between a forward grin and
 * its default idle. Virtual members let subclasses change chain length and color, selection,
 * targeting and destruction; the base versions pass values through or do nothing. Destruction
 * clears both overlays and returns the object to ObjectPoolController.
 */
using UnityEngine;
using System;

/// <summary>
/// A tile on the game board
/// </summary>
public class Tile : MonoBehaviour
{
	public GameObject burstPrefab;
	
	protected TileGrid _grid;
    public TileGrid grid
    {
        get { return _grid; }
		set { _grid = value; }
    }

    protected bool _inPlay;
	public DecalAnimator decalAnimator;
	
	public TileType type;
	
	public IdleBehavior defaultBehavior;
	/// <summary>
	/// The base getter always returns defaultBehavior and the setter discards its value, so
	/// UpdateDecalAnimator only has an effect in subclasses that override this property.
	/// </summary>
	public virtual IdleBehavior currentBehavior
	{
		get { return defaultBehavior; }
		set {}
	}
	

    /// <summary>
    /// The tile's position in the board     
	/// </summary>
	protected Coord _coord;
	public Coord coord
    {
        get { return _coord; }
		set { _coord = value; }
    }
    public Vector3 screenPosition
    {
        get
        {
            // Drops the camera depth so the result is a pixel position with z set to 0.
            Vector2 screenPoint = Camera.main.WorldToScreenPoint(_cachedTransform.position);
            return new Vector3(screenPoint.x, screenPoint.y, 0);
        }
    }

    public bool inPlay {
        get { return _inPlay; }
        set { _inPlay = value; }
    }

    public int positionIndex
    {
        // Row-major index, which needs grid set; e.g. coord (2,3) on a grid 5 high gives 2*5+3 =
        // 13.
        get {return _coord.x*_grid.dimensions.y + _coord.y;}
    }

    /// <summary>
    /// The visual representation of this tile
    /// </summary>
    public Color color = Color.white;
	
	protected SpriteBase _sprite;
	
	private void UpdateDecalAnimator() {
		if(!decalAnimator) {
			return;	
		}	
		
		if(_highlighted || _targeted) {
			currentBehavior = IdleBehavior.GrinForward;
		}
		else {
			currentBehavior = defaultBehavior;
		}		
	}
	
	protected bool _highlighted = false;
	protected AutoSpriteBase _highlightSprite;
	public bool highlighted
	{
		get { return _highlighted; }
		set {
            // Only a real change does anything, so setting the same value twice neither creates
            // overlays nor restarts the animation.
            if (_highlighted != value)
            {
                _highlighted = value;
                // The overlay is taken from the pool on the first highlight and placed one unit
                // lower in z than the tile.
                if (value && _highlightSprite == null)
                {
					GameObject obj = ObjectPoolController.Instantiate(SpectrumGlobalRules.instance.tileHighlightPrefab);
					this._highlightSprite = obj.GetComponent<AutoSpriteBase>();
					this._highlightSprite.transform.position = this.transform.position - new Vector3(0,0,1);
					this._highlightSprite.transform.localRotation = Quaternion.identity;
					this._highlightSprite.renderer.enabled = true;
                }

                if (_highlightSprite)
                {
					// Unhighlighting returns the overlay to the pool, while each new highlight
					// replays "Bounce".
					if(!_highlighted) {
						ObjectPoolController.Destroy(this._highlightSprite.gameObject);
						this._highlightSprite = null;
					}
					else {
						this._highlightSprite.PlayAnim("Bounce");
					}
                }
				
				UpdateDecalAnimator();
            }
		}
	}
	
	protected bool _targeted = false;
	protected SpriteBase _targetedSprite;
	public bool targeted
	{
		get { return _targeted; }
		set {
            // Non-targetable subclasses ignore both setting and clearing.
            if (!targetable) return;
            if (_targeted != value)
            {
                _targeted = value;
                // Unlike the highlight overlay, this sprite is created once, parented to the tile
                // and then only shown or hidden, so it moves and is removed with the tile.
                if (value && _targetedSprite == null)
                {
					GameObject obj = (GameObject) Instantiate(SpectrumGlobalRules.instance.tileTargetedPrefab,
	                       _cachedTransform.position - new Vector3(0.0f, 0.0f, 2.0f), Quaternion.identity);
					this._targetedSprite = obj.GetComponent<SpriteBase>();
					this._targetedSprite.transform.parent = this._cachedTransform;
					this._targetedSprite.renderer.enabled = false;
                }
				
				_targetedSprite.renderer.enabled = _targeted;
				
				if(_targeted) {
					TileTargeted();
				}
				
				UpdateDecalAnimator();
            }
		}
	}

    public void TargetTileAt(Coord coord)
    {
        Tile tile = grid.GetTileAt(coord);
        if (tile)
        {
            tile.targeted = true;
        }
    }
	
	/// <summary>
	/// Any tile whose color is exactly white counts as a bonus, and white is also the default
	/// color.
	/// </summary>
	public bool bonus {
		get { return color.Equals(Color.white); }
	}
	
	protected Properties _properties;
	public Properties properties {
		get {return _properties;}
	}
	
	protected int _damagedOn;
    public Transform _cachedTransform;

    /// <summary>
    /// Caches the transform used by screenPosition, targeting and destruction, and resets state for
    /// an object that may come back from the pool.
    /// </summary>
    public virtual void Awake()
    {
        _cachedTransform = transform;
		_inPlay = false;
		currentBehavior = defaultBehavior;
        _sprite = GetComponent<SpriteBase>();
		_properties = new Properties();
		tutorialHighlight = false;
		selectable = true;
        gameObject.SetActive(true);
    }
	
	public virtual void Start() {
		if(decalAnimator) {
			decalAnimator.startAnimation();
		}
	}
	
	/// <summary>
	/// Stops the decal animation and deactivates the object.
	/// </summary>
	public virtual void OnDestroy() {
		if(decalAnimator) {
			decalAnimator.stopAnimation();
		}
		
		gameObject.SetActive(false);
	}

    public override bool Equals(object obj)
    {
        Tile other = obj as Tile;
        return SameType(other) && _coord.Equals(other.coord);
    }

    /// <summary>
    /// Compares type and exact color only; Equals adds the coordinate check.
    /// </summary>
    public virtual bool SameType(Tile other)
    {
        return (type == other.type) && (color.Equals(other.color));
    }
	
	private bool _tutorialHighlight;
	
	public virtual void UpdateBehavior()
	{
		
	}

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
	
	public virtual int AffectChainLength(int chainLength) {
		return chainLength;
	}
	
	public virtual Color AffectChainColor(Color chainColor) {
		return chainColor;
	}
	
	public virtual bool tutorialHighlight {
		get { return _tutorialHighlight;}
		set { _tutorialHighlight = value;}
	}

	private bool _selectable = true;
	public virtual bool selectable {
		get { return _selectable; }
		set { _selectable = value; }
	}
	
	public virtual bool targetable {
		get { return true;}
	}

    /// <summary>
    /// Looks the tile up on Spectrum.instance.grid, not on this tile's grid.
    /// </summary>
    public static void ClearTileSelectionAt(Coord coord)
    {
        Tile tile = Spectrum.instance.grid.GetTileAt(coord);
        if (tile)
        {
            tile.ClearSelectionStatus();
        }
    }
	
	public virtual void ClearTileSelection()
    {
        ClearSelectionStatus();
    }

    /// <summary>
    /// Clearing through the properties releases the highlight overlay, hides the target sprite and
    /// updates the decal animator.
    /// </summary>
    public void ClearSelectionStatus()
    {
        highlighted = false;
        targeted = false;
    }
	
	public virtual void UpdateTileSelection(TileSelection selection)
	{
        highlighted = true;
	}
	
	public virtual void TileTargeted()
	{
	}

    /// <summary>
    /// The burst is spawned 50 units lower in z than the tile before the tile itself is released.
    /// </summary>
    public virtual void TileDestroyed()
    {
        if (burstPrefab)
        {
            ObjectPoolController.Instantiate(burstPrefab, _cachedTransform.position -
                                                          new Vector3(0.0f, 0.0f, 50f), Quaternion.identity);
        }
        TileDestroyedInstantly();
    }

    /// <summary>
    /// Clearing highlight and target first returns the pooled highlight overlay before the tile
    /// goes back to the pool.
    /// </summary>
    public void TileDestroyedInstantly()
    {
        this.highlighted = false;
        this.targeted = false;
		
		ObjectPoolController.Destroy(this.gameObject);
    }
	
	public virtual bool TileAnalyzing() {
		return false;
	}
	
	public virtual bool HasBehaviors() {
		return false;
	}
	
	/// <summary>
	/// The no-op default lets falling code call updateFalling without a null check; a
	/// CreateBombTileFallingObserver can be assigned here instead.
	/// </summary>
	public ITileFallingObserver tileFallingObserver = new NullTileFallingObserver();
}
