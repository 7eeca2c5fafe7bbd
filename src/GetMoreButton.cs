/*
 * On press, finds the scene's StoreManager and makes sure its inventory is loaded.
 */
using UnityEngine;

public class GetMoreButton : MonoBehaviour
{
   public void OnButtonPressed()
   {
      StoreManager _storeManager = (StoreManager) FindObjectOfType(typeof(StoreManager));
      _storeManager.MakeSureInventoryLoaded();
   }
}
