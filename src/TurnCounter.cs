/*
 * Keeps per-turn totals by key. Additions and multipliers come in through Messenger broadcasts
 * such as StandardTile's "Score" message and are stored in a Properties bag. The bag is cleared on
 * every "TurnStarted" message.
 */
using UnityEngine;

public class TurnCounter : MonoBehaviour
{
	private Properties _properties;
	
	private void Awake()
	{
		_properties = new Properties();
		
		Messenger<string, float>.AddListener("AddTurnCount", OnAddTurnCount);
		Messenger<string, float>.AddListener("MultiplyTurnCount", OnMultiplyTurnCount);
		Messenger.AddListener("TurnStarted", OnTurnStarted);
	}
	
	private void OnDestroy()
	{
		// Removing the listeners stops the Messenger from calling into a destroyed component.
		Messenger<string, float>.RemoveListener("AddTurnCount", OnAddTurnCount);
		Messenger<string, float>.RemoveListener("MultiplyTurnCount", OnMultiplyTurnCount);
		Messenger.RemoveListener("TurnStarted", OnTurnStarted);
	}
	
	public int GetTurnAdd(string key)
	{
		// Additive keys are prefixed "AddTurn". An unknown key reads as 0.
		return _properties.GetInt("AddTurn" + key, 0);
	}
	
	public float GetTurnMultiply(string key)
	{
		return _properties.GetFloat("MultiplyTurn" + key, 1.0f);
	}
	
	public float GetTurnTotal(string key)
	{
		// The total is the summed additions times the product of multipliers, e.g. 30 added and a
		// multiplier of 2 give 60.
		return GetTurnAdd(key) * GetTurnMultiply(key);
	}

	
	public void OnTurnStarted()
	{
		_properties.Clear();
	}
	
	private void OnAddTurnCount(string key, float amount)
	{
		float current = _properties.GetFloat("AddTurn" + key, 0);
		_properties.SetFloat("AddTurn" + key, current + amount);
	}
	
	private void OnMultiplyTurnCount(string key, float amount)
	{
		float current = _properties.GetFloat("MultiplyTurn" + key, 1.0f);
		// Multipliers start from 1 and compound, so ×2 then ×3 gives 6.
		_properties.SetFloat("MultiplyTurn" + key, current * amount);
	}
}
