/*
 * Maps each boost type to its icon texture. The map is built once in Awake from inspector-assigned
 * textures and read by getTextureForBoostTypes. START_TIME_TILE and START_EXTRA_TIME share the
 * extraTime texture, and BOOST_COUNT maps to the random icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoostIconTextureHelper : MonoBehaviour
{
	public Texture2D colorBomb;
	public Texture2D boardShuffle;
	public Texture2D slowMotion;
	public Texture2D pause;
	public Texture2D bomb;
	public Texture2D longChains;
	public Texture2D extraTime;
	public Texture2D fourWay;
	public Texture2D column;
	public Texture2D row;
	public Texture2D chainBombs;
	public Texture2D flaminOrange;
	public Texture2D random;
	
	private Dictionary<BoostTypes, Texture2D> _textureList;
	
	private void Awake()
	{
		_textureList = new Dictionary<BoostTypes, Texture2D>(5);
		// Add throws on a repeated key, so each boost type can appear only once in this list.
		_textureList.Add(BoostTypes.ACTIVE_COLORBOMB, colorBomb);
		_textureList.Add(BoostTypes.ACTIVE_SHUFFLE, boardShuffle);
		_textureList.Add(BoostTypes.ACTIVE_SLOWMOTION, slowMotion);
		_textureList.Add(BoostTypes.ACTIVE_PAUSE, pause);
		_textureList.Add(BoostTypes.START_BOMB, bomb);
		_textureList.Add(BoostTypes.START_LONG_CHAINS, longChains);
		_textureList.Add(BoostTypes.START_TIME_TILE, extraTime);
		_textureList.Add(BoostTypes.START_FOUR_WAY, fourWay);
		_textureList.Add(BoostTypes.START_COLUMN, column);
		_textureList.Add(BoostTypes.START_ROW, row);
		_textureList.Add(BoostTypes.START_EXTRA_TIME, extraTime);
		_textureList.Add(BoostTypes.CHAIN_BOMBS, chainBombs);
		_textureList.Add(BoostTypes.FIRE_ORANGE, flaminOrange);
		_textureList.Add(BoostTypes.BOOST_COUNT, random);
	}
	
	public Texture2D getTextureForBoostTypes(BoostTypes type)
	{
		// The indexer throws KeyNotFoundException for a type not added in Awake, such as NULL, and
		// the lookup fails if it is called before Awake has run.
		return _textureList[type];
	}
}
