/*
 * Shows a popup's message at a given local position. When closed, it raises userClosedPopup before
 * moving itself to hiddenPosition. Both methods are virtual so subclasses can extend them.
 */
using UnityEngine;
using System;

public class MMPopup : MonoBehaviour {
    public event Action userClosedPopup;
    public SpriteText message;
    public Vector3 hiddenPosition;

    public virtual void displayWithMessageAndPosition(string msg, Vector3 pos){
        message.Text = msg;
        this.transform.localPosition = pos;
    }

    public virtual void userClosed(){
        // Listeners run while the popup is still at its shown position.
        if (userClosedPopup != null)
            userClosedPopup();

        this.transform.localPosition = hiddenPosition;
    }
}
