/*
 * Moves a bomb-creation effect along with its tile while the tile falls, shifting it by the tile's
 * displacement since the previous updateFalling call.
 */
using UnityEngine;

public class CreateBombTileFallingObserver : ITileFallingObserver {
    private Tile   tile;
    private GameObject createBombEffect;

    private Vector3 previousTilePosition;

    public CreateBombTileFallingObserver(Tile tile_, GameObject creatBombEffect_) {
        tile = tile_;
        createBombEffect = creatBombEffect_;
        // Starting from the current position means the first update moves the effect only by
        // motion made after construction.
        previousTilePosition = tile._cachedTransform.position;
    }

    ~CreateBombTileFallingObserver() {
        tile = null;
        createBombEffect = null;
    }

	public void updateFalling()
	{
        Vector3 moveFX = tile.transform.position - previousTilePosition;
        previousTilePosition = tile.transform.position;
        createBombEffect.transform.position = createBombEffect.transform.position + moveFX;
    }
}
