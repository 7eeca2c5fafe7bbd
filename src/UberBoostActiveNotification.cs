/*
 * Shows an active boost's icon texture and message on a notification object.
 */
using UnityEngine;

public class UberBoostActiveNotification : MonoBehaviour
{
    public GameObject icon;
    public SpriteText text;

    public void updateWith(Texture2D iconTex,string msg)
    {
        icon.renderer.material.mainTexture = iconTex;
        text.Text = msg;
    }
}
