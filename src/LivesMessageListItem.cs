/*
 * One entry in the lives messages list: setters fill the text and pick the button texture for a
 * life request or a received life. Accept passes the stored message id to LivesMessageManager.
 */
using UnityEngine;

public class LivesMessageListItem : MonoBehaviour
{
   public UIButton acceptButton;
   public SpriteText descriptionText;
   
   public Texture2D lifeRequestedTexture;
   public Texture2D lifeReceivedTexture;
   
   LivesMessagesMenu _livesMessagesMenu;
   string _id;
   bool _isRequest;
   
   public LivesMessagesMenu livesMessagesMenu
   {
      set
      {
         _livesMessagesMenu = value;
      }
   }
   
   public string id
   {
      set
      {
         _id = value;
      }
   }
   
   public string description
   {
      set
      {
         descriptionText.Text = value;
      }
   }
   
   public bool isRequest
   {
      set
      {
         _isRequest = value;
         
         if (value == true)
         {
            acceptButton.renderer.material.mainTexture = lifeRequestedTexture;
         }
         else
         {
            acceptButton.renderer.material.mainTexture = lifeReceivedTexture;
         }
      }
   }
   
   public bool isEnabled
   {
      set
      {
         // Disabled entries stay white but drop to half alpha on both the button and the text.
         Color textColor = new Color(1.0f, 1.0f, 1.0f, value ? 1.0f : 0.5f);
         acceptButton.Color  = textColor;
         descriptionText.Color  = textColor;
      }
   }

   void Accept()
   {
      // A failed accept calls ShowLivesMessage24HourError. Only accepted received lives, not
      // requests, call LifeAccepted with the button transform.
      if (!LivesMessageManager.instance.Accept(_id))
      {
         _livesMessagesMenu.ShowLivesMessage24HourError();
         return;
      }

      if (_isRequest == false)
      {
         _livesMessagesMenu.LifeAccepted(acceptButton.transform);
      }
   }
}
