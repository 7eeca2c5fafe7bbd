/*
 * Shows the bonus boosts saved under the persistence keys "bonusBoost0", "bonusBoost1" and so on,
 * one per slot, centred as a row, and hides the remaining slots. The static instance is set in
 * Start, so it is null before then.
 */
using UnityEngine;

public class BonusBoostsManager : MonoBehaviour
{
	public float slotWidth = 95;
	public SelectedBoostSlot[] slots;
	public BoostManager boostManager;
	
	private static BonusBoostsManager _instance;
	
	public static BonusBoostsManager instance
	{
		get { return _instance; }
	}
	
	public void Start()
	{
		_instance = this;
	}
	
	public void Initialize()
	{
		int index = 0;
		// Reading stops at the first missing index, so only keys numbered without gaps from 0 are
		// shown, and each index must have a matching slot.
		while (Persistence.HasKey("bonusBoost" + index))
		{
			SetSlotBoost(index, boostManager.getBoostByName(Persistence.GetString("bonusBoost" + index)));
			index++;
		}
		
		// Centres the row on x = 0. Example: 3 boosts with width 95 put the slots at -95, 0 and
		// 95.
		float startX = -((index - 1.0f) * 0.5f * slotWidth);
		
		for (int i = 0; i < slots.Length; i++)
		{
			if (i < index)
			{
				Vector3 p = slots[i].transform.localPosition;
				p.x = startX;
				slots[i].transform.localPosition = p;
				startX += slotWidth;
				
				Rendering.ShowObject(slots[i].transform);
			}
			else
			{
				Rendering.HideObject(slots[i].transform);
			}
		}
	}
	
	private void SetSlotBoost(int slotIndex, Boost boost)
	{
		slots[slotIndex].feedBoostData(boost, true);
		slots[slotIndex].button.renderer.material.mainTexture = boostManager.boostIconTextureHelper.getTextureForBoostTypes(boost.type);
	}
}
