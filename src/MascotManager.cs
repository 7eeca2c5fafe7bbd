/*
 * Shows one randomly chosen mascot pose at start. Every pose renderer is hidden, then the pose at
 * a random index (Random.Range with int bounds excludes poses.Length) is shown.
 */
using System;
using UnityEngine;
 
 [System.Serializable]
 public class MascotManager : MonoBehaviour  
 {
	public GameObject mascotHolder;
	public UIButton[] poses;
	 
	void Start()
	{
		int rand = UnityEngine.Random.Range(0, poses.Length);
		foreach (UIButton pose in poses)
		{
			pose.renderer.enabled = false;
		}
		
		poses[rand].renderer.enabled = true;
		
	}
 }
