/*
 * Maps boost types to display names and icon textures for a boosts stats list. Names are filled
 * once in Awake, so getNameForBoostType only works after Awake has run. Textures come from fields
 * set in the Unity inspector and are picked by a switch.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostsStatsScrollViewBuilderHelper : MonoBehaviour {

	/// <summary>
	/// Filled in Awake with a name for every boost type the game offers.
	/// </summary>
	private Dictionary<BoostTypes, string> _boostNames;
	public Texture2D fourwayTexture, freezeTimeTexture, slowTimeTexture, colorBombTexture, longChainsTexture, 
		bonusTimeTexture, shuffleTexture;
	
	// Use this for initialization
	public void Awake () {
		_boostNames = new Dictionary<BoostTypes, string>();
		
		_boostNames[BoostTypes.ACTIVE_COLORBOMB] = "Color Bomb";
		
		_boostNames[BoostTypes.ACTIVE_SHUFFLE] = "Shuffle Board";
		
		_boostNames[BoostTypes.ACTIVE_PAUSE] = "Freeze Time";
		_boostNames[BoostTypes.ACTIVE_SLOWMOTION] = "Slow Motion";
		_boostNames[BoostTypes.START_FOUR_WAY] = "Four Way Bomb";
		_boostNames[BoostTypes.START_LONG_CHAINS] = "Long Starting Chain";
		_boostNames[BoostTypes.START_TIME_TILE] = "Time Tile";
		_boostNames[BoostTypes.START_EXTRA_TIME] = "Extra Time";
		_boostNames[BoostTypes.START_BOMB] = "Bomb";
		_boostNames[BoostTypes.START_ROW] = "Row Bomb";
		_boostNames[BoostTypes.START_COLUMN] = "Column Bomb";
	}
	
	/// <summary>
	/// The indexer throws KeyNotFoundException for any type not added in Awake, such as
	/// BoostTypes.NULL.
	/// </summary>
	public string getNameForBoostType(BoostTypes type) {
		return _boostNames[type];
	}
	
	/// <summary>
	/// Only seven types have icons. START_EXTRA_TIME, START_BOMB, START_ROW, START_COLUMN and any
	/// other type fall through to null, so callers must handle a missing texture.
	/// </summary>
	public Texture2D getTextureForBoostType(BoostTypes type) {
		switch (type) {
			case BoostTypes.ACTIVE_COLORBOMB :
				return colorBombTexture;
			case BoostTypes.ACTIVE_PAUSE :
				return freezeTimeTexture;
			case BoostTypes.ACTIVE_SLOWMOTION :
				return slowTimeTexture;
			case BoostTypes.START_FOUR_WAY :
				return fourwayTexture;
			case BoostTypes.START_LONG_CHAINS :
				return longChainsTexture;
			case BoostTypes.START_TIME_TILE:
				return bonusTimeTexture;
			case BoostTypes.ACTIVE_SHUFFLE:
				return shuffleTexture;
		}
		return null;
	}
	
}
