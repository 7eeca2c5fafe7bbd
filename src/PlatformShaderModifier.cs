/*
 * On Awake, sets the color of one of the renderer's shared materials when running on
 * targetPlatform with setColor on. The change goes to the shared material, so every renderer using
 * that material is affected.
 */
using UnityEngine;

public class PlatformShaderModifier : MonoBehaviour
{
	[SerializeField]
	public DevicePlatform targetPlatform;
	[SerializeField]
	public Color newColor;
	[SerializeField]
	public bool setColor;
	[SerializeField]
	public int materialsOffset;
	
	private bool isSet = false;
	
	private static DevicePlatform forceTestPlatform = DevicePlatform.ANDROID;
	
	void Awake()
	{
		// Start sets isSet, so the color is applied only before the first Start.
		if (isSet)
		{
			return;
		}
		
		if (isTargetPlatform && 
			setColor)
		{
			targetMaterial.color = newColor;
		}
	}
	
	void Start()
	{
		isSet = true;
	}
	
	private Material targetMaterial
	{
		get
		{
			return renderer.sharedMaterials[materialsOffset];
		}
	}
	
	private bool isTargetPlatform
	{
		get { return Device.platform == targetPlatform; }
	}
}
