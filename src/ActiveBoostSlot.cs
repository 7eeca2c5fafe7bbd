/*
 * A main-menu slot that stays hidden until it is given an icon; setIcon shows the slot and places
 * a new copy of the icon at its origin, scaled uniformly.
 */
using UnityEngine;

/// <summary>
/// Sets the buttons for the icons on the main menu
/// </summary>
public class ActiveBoostSlot : MonoBehaviour {
    public GameObject icon;
    public UIButton button;
    public float iconScale = 50.0f;


    void Awake() {
        gameObject.SetActive(false);
    }


    public void setIcon(GameObject newIcon) {
        gameObject.SetActive(true);
        icon = (GameObject)Instantiate(newIcon);
        icon.transform.parent = gameObject.transform;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localRotation = Quaternion.identity;
        // With the default iconScale of 50, the copy's local scale is (50, 50, 50).
        icon.transform.localScale = Vector3.one * iconScale;
    }
}
