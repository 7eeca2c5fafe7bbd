/*
 * Picks bonus items by weighted random choice over their frequencies. Items that may appear more
 * than once are cloned, so each entry in the returned array is its own object. First-time players
 * (play count of 1 or less) always draw the single first-time item, and each repeat of it is
 * cloned. Clones are hidden when created and tracked, so HideBonusItems and
 * CleanupRandomBonusItems can hide or destroy them. The coin variance from remote config is copied
 * onto each chosen item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BonusItemsManager : MonoBehaviour
{
    public BonusItem firstTimeUserBonusItem;
    public BonusItem[] availableBonusItems;
    
    private static BonusItemsManager _instance;
	private float _coinVariance = 0.25f;
    
    private List<BonusItem> _clonedBonusItems = new List<BonusItem>();

    public static BonusItemsManager instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        _coinVariance = RemoteConfig.config.GetProperties("bonus").GetFloat("coins_variance");
    }

    public BonusItem[] GetRandomBonusItemArray(int count)
    {
        BonusItem[] bonusItems = new BonusItem[count];

        float frequencyTotal = 0;
        for (int i = 0; i < availableBonusItems.Length; i++)
        {
            frequencyTotal += availableBonusItems[i].frequency;
        }
        
        for (int i = 0; i < count; ++i)
        {
            BonusItem nextBonus = this.RandomBonusItem(frequencyTotal);
			
            // Check for duplicates
            for (int j = 0; j < i; ++j)
            {
                if (bonusItems[j] == nextBonus)
                {
                    // A repeat of an item that disallows duplicates is dropped and redrawn;
                    // otherwise a separate clone takes the position.
                    if (!nextBonus.allowDuplicate && !isFirstTimeUser)
                    {
                        nextBonus = null;
                    }
                    else
                    {
                        nextBonus = this.CloneBonusItem(nextBonus);
                    }
                    break;
                }
            }
            
            if (nextBonus == null)
            {
                // Decrementing i makes the loop retry the same position with a fresh draw.
                --i; // Grab another with a new seed
                continue;
            }

            // alwaysClone items get a fresh clone unless the drawn object is already one of the
            // tracked clones.
            if (nextBonus.alwaysClone && !_clonedBonusItems.Contains(nextBonus))
            {
                nextBonus = this.CloneBonusItem(nextBonus);
            }
            
			nextBonus.coinVariance = _coinVariance;
            bonusItems[i] = nextBonus;
        }

        return bonusItems;
    }
    
    private bool isFirstTimeUser
    {
        get { return PlayerData.instance.playCount <= 1; }
    }

    private BonusItem RandomBonusItem(float frequencyTotal)
    {
        if (isFirstTimeUser)
        {
            return firstTimeUserBonusItem;
        }
        
        // Example: frequencies 1, 2 and 1 give a total of 4. A draw of 2.5 leaves 1.5 after the
        // first item and -0.5 after the second, so the second item is chosen; its chance is 2 in
        // 4.
        float val = UnityEngine.Random.Range(0, frequencyTotal);
        foreach (BonusItem bonusItem in availableBonusItems)
        {
            val -= bonusItem.frequency;
            if (val <= 0)
            {
                return bonusItem;
            }
        }
        return availableBonusItems[availableBonusItems.Length - 1]; // Shouldn't get here
    }

    private BonusItem CloneBonusItem(BonusItem template)
    {
        BonusItem randomBonusItem = Instantiate(template) as BonusItem;
        Rendering.HideObject(randomBonusItem.gameObject);
        _clonedBonusItems.Add(randomBonusItem);
        return randomBonusItem;
    }

    public void CleanupRandomBonusItems()
    {
        // Destroy any random bonus item instances
        for (int i = 0; i < _clonedBonusItems.Count; ++i)
        {
            Destroy(_clonedBonusItems[i].gameObject);
        }
        _clonedBonusItems.Clear();
    }
    
    public void HideBonusItems()
    {
        foreach (BonusItem item in availableBonusItems)
        {
            Rendering.HideObject(item.gameObject);
        }
        
        foreach (BonusItem item in _clonedBonusItems)
        {
            Rendering.HideObject(item.gameObject);
        }
    }
}
