/*
 * Builds a horizontal list of boost icons. Each addBoost call instantiates the cell prefab, puts
 * the texture on its icon, can hide its background, and appends the cell.
 */
using UnityEngine;

public class ScoreBoostList : MonoBehaviour {
	public UIScrollList scrollList;
	public GameObject cellPrefab;
	public void addBoost(Texture2D tex, bool noBG = false) {
		GameObject obj = Instantiate(cellPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		var cell = obj.GetComponent<ScoreBoostCell>();
		cell.icon.renderer.material.mainTexture = tex;
		if (noBG) {
			Rendering.HideObject(cell.bg.transform);
		}
		scrollList.AddItem(obj);
	}
}
