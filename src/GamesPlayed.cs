/*
 * Writes the player's play count into this object's SpriteText once at Awake, with digit grouping.
 */
using UnityEngine;

public class GamesPlayed : MonoBehaviour
{
   SpriteText _gamesPlayedText;
   
   void Awake()
   {
      _gamesPlayedText = gameObject.GetComponent<SpriteText>();
      if (_gamesPlayedText)
      {
         _gamesPlayedText.Text = PlayerData.instance.playCount.ToString("n0");
      }
   }
}
