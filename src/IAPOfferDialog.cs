/*
 * Offer popup for one SKU: displayWithSku places it, sets the button texture and fills the {n} and
 * {price} placeholders. The button broadcasts a purchase event, queues the purchase and closes the
 * popup.
 */
using UnityEngine;

public class IAPOfferDialog : MonoBehaviour
{
   public SpriteText _header;
   public SpriteText _discountText;
   public SpriteText _description;
   public UIButton   _button;
   
   string _sku;
   int quantity = 50000;
   string prices = "$0.99";
   
   public void displayWithSku (string sku, Vector3 position, Texture2D img)
   {
      _sku = sku;
      gameObject.transform.localPosition = position;
      _button.renderer.material.mainTexture = img;
      // The first call uses up the placeholders, so later calls leave the text unchanged; quantity
      // 50000 renders as 50,000.
      _description.Text = _description.Text.Replace("{n}", quantity.ToString("n0"));
      _description.Text = _description.Text.Replace("{price}", prices);
   }
   
   void userClosed()
   {
      Rendering.HideObject(transform);
      DestroyObject(this);
   }
   
   void buttonPressed()
   {
      Debug.Log(_sku);
      Messenger<string>.Broadcast("store_purchased_happyhour", "aquapop.consumable.coinpack_1");
      StoreManager.instance.QueuePurchaseAndLoad(_sku);
      userClosed();
   }
   
}
