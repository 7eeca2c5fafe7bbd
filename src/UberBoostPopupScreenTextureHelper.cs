/*
 * Picks the popup icon texture for a boost type from textures set on the component, and returns
 * null for any type without one.
 */
using UnityEngine;

public class UberBoostPopupScreenTextureHelper : MonoBehaviour
{
	public Texture2D uberchainsTexture;
	public Texture2D firefruitTexture;
	public Texture2D uberbombTexture;
	public Texture2D megabombTexture;

	public Texture2D getTextureForType(UberBoostType type)
	{
		switch(type)
		{
		// Chain bombs use the uberbomb texture.
		case UberBoostType.UBERBOOST_CHAINBOMBS:
			return uberbombTexture;
		case UberBoostType.UBERBOOST_FIREORANGE:
			return firefruitTexture;
		case UberBoostType.UBERBOOST_UBERCHAINS:
			return uberchainsTexture;
		case UberBoostType.UBERBOOST_MEGABOMB:
			return megabombTexture;
		default:
			return null;
		}
	}
}
