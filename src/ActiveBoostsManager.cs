/*
 * Tracks which boost sits in each slot of a fixed array of selection slots. Slots are filled in
 * array order, and a cached reference points to the first empty one. initialize clears every slot,
 * fills slots from a list of boosts and sets the ultra-boost notification's depth;
 * addToFirstAvailableSlot and clearBoost refresh the cached empty slot after each change. Whether
 * the ultra boost is on is stored only as the notification's local z position, which
 * ultraBoostActive reads back. Slot selections are passed on to the BoostManager given to
 * initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveBoostsManager : MonoBehaviour
{
	public SelectedBoostSlot[] slots;
	public UberBoostActiveNotification ultraBoostGameObject;
	
	/// <summary>
	/// Z at which the ultra-boost notification counts as shown. initialize moves it to 1000
	/// otherwise, and ultraBoostActive compares against this exact value.
	/// </summary>
	private float _initialUltraBoostGameObjectZPosition = -2.0f;
	private SelectedBoostSlot _availableSlot = null;
	private BoostManager _manager;
	
    /// <summary>
    /// Scans from index 0 and caches the first slot whose type is NULL, or null when every slot
    /// holds a boost, so slots fill in array order.
    /// </summary>
    private void updateNextAvailableSlot()
	{
		for (int i = 0; i < slots.Length; i ++ )
		{
			SelectedBoostSlot slot = slots[i];
			if (slot.type == BoostTypes.NULL)
			{
				_availableSlot = slot;
				return;
			}
		}
		
		_availableSlot = null;
	}
	
	public SelectedBoostSlot addToFirstAvailableSlot(Boost boost)
	{	
		SelectedBoostSlot slot = slotAvailable() ? _availableSlot : null;
		
		slot.feedBoostData(boost, boost.inUse());
		// Subscribes this manager to the slot's selection event so a tap on the slot reaches the
		// BoostManager through userSelectedActiveSlot.
		slot.userSelectedActiveSlot += userSelectedActiveSlot;
		
		updateNextAvailableSlot();
		return slot;
	}
	
	public int getIndexForBoostSlot(SelectedBoostSlot slot)
	{    
		for (int index = 0; index < slots.Length; index++)   
		{
			if (slots[index] == slot)
				return index;
		}
		
		return -1;
	}
	
	public SelectedBoostSlot slotForType(BoostTypes type)
	{
		foreach (SelectedBoostSlot slot in slots)
		{
			if (slot.type == type)
				return slot;
		}
		
		return null;
	}
	
	public void clearBoost(BoostTypes type)
	{
		foreach (SelectedBoostSlot slot in slots)
		{
			if (slot.type == type)
			{
				slot.clearData();
				// Recomputed after each clear so that a freed slot earlier in the array becomes
				// the next one filled.
				updateNextAvailableSlot();
			}
		}
	}
	
    public void clearData()
	{
		foreach (SelectedBoostSlot slot in slots)
		{
			slot.clearData();
		}
		
		// After a full clear the first slot is the first empty one, so the scan is skipped.
		_availableSlot = slots[0];
	}

	public void initialize(List<Boost> boosts, bool ultraBoostActive, BoostManager manager)
	{
		clearData();
		_manager = manager;
		
		foreach (Boost boost in boosts)
		{
			addToFirstAvailableSlot(boost);
		}
		
		setUltraBoostObjectZ(ultraBoostActive ? _initialUltraBoostGameObjectZPosition : 1000.0f);
	}
	
	public void activateUltraBoost(string message, Texture2D tex)
	{
		ultraBoostGameObject.updateWith(tex, message);
		setUltraBoostObjectZ(_initialUltraBoostGameObjectZPosition);
	}
	
	public List<BoostTypes> getActiveBoosts()
	{
		List<BoostTypes> activeBoosts = new List<BoostTypes>();
		foreach (SelectedBoostSlot slot in slots)
		{
			if (slot.type != BoostTypes.NULL)
				activeBoosts.Add(slot.type);
		}
		return activeBoosts;
	}
  	
  	public int slotsUsed()
	{
		int slotCount = 0;
		foreach (SelectedBoostSlot slot in slots)
		{
			if (slot.type != BoostTypes.NULL)
				++slotCount;
		}
		
		return slotCount;
	}
	
	public int slotsUnused()
	{
		return slots.Length - slotsUsed();
	}
	
    public int totalCost()
	{
		int total = 0;
		foreach (SelectedBoostSlot slot in slots)
		{
			// Locked slots add nothing to the total cost.
			if (!slot.locked)
				total += slot.cost;		
		}
		
		return total;
	}
	
	public bool slotAvailable()
	{
		return _availableSlot != null;
	}
	
  	public bool ultraBoostActive()
	{
		return ultraBoostGameObject.transform.localPosition.z == _initialUltraBoostGameObjectZPosition;
	}
	
	public bool isBoostActive(BoostTypes type)
	{
		foreach (SelectedBoostSlot slot in slots)
		{
			if (slot.type == type)
				return true;
		}
		
		return false;
	}
	
	private void userSelectedActiveSlot(BoostTypes type)
	{
		_manager.userSelectedActiveSlot(type);
	}
	
	private void setUltraBoostObjectZ(float zPos)
	{
		Vector3 position = ultraBoostGameObject.transform.localPosition;
		position.z = zPos;
		ultraBoostGameObject.transform.localPosition = position;
	}
}
