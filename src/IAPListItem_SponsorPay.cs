/*
 * Button component whose OnButtonPressed handler takes no action.
 */
using UnityEngine;

public class IAPListItem_SponsorPay : MonoBehaviour
{
   void OnButtonPressed()
   {
   }
}
