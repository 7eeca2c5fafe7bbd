/*
 * Lives offer popup showing a running countdown to the next free life. Buying broadcasts the event
 * and queues the SKU with the lives store. Closing shows an interstitial and opens the lives
 * messages screen without a Facebook prompt.
 */
using UnityEngine;
using System;

public class LivesIAPOfferDialog : MonoBehaviour
{
   public SpriteText livesTimerText;
   public SpriteText buttonText;
   
   string _sku;
   
   public void displayWithSku(string sku, Vector3 position, string headerText, int quantity, string price, bool discounted)
   {
      _sku = sku;
      gameObject.transform.localPosition = position;
      // Only the {price} placeholder is filled, and the first call uses it up.
      buttonText.Text = buttonText.Text.Replace("{price}", price);
   }
   
   void Update()
   {
      // Seconds until the next free life. For example, 125.7 gives minutes 2 and seconds 125 % 60
      // = 5, shown as 02:05; zero or less shows Full.
      double timeUntilNextLife = LivesManager.instance.lastLifeGivenTimeUTC + LivesManager.instance.timeBetweenFreeLives - TimeManager.instance.time;
      
      int minutes = (int)(timeUntilNextLife / 60.0);
      int seconds = (int)timeUntilNextLife % 60;

      livesTimerText.Text = timeUntilNextLife <= 0 ? "Full" : (minutes<10?"0":"")+minutes+":"+(seconds<10?"0":"")+seconds;
   }
   
   void userClosed()
   {
      Rendering.HideObject(transform);
      DestroyObject(this);
      AdController.instance.DisplayInterstitial();
      FlowManager.instance.pushLivesMessagesScreen(false);
   }
   
   void buttonPressed()
   {
      Messenger<string>.Broadcast("store_purchased_happyhour", _sku);
      LivesStoreManager.instance.QueuePurchaseAndLoad(_sku);
      
      Rendering.HideObject(transform);
      DestroyObject(this);
   }
   
}
