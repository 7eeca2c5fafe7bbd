/*
 * Dismisses the store panel directly, bypassing FlowManager's panel stack.
 */
using UnityEngine;

public class IAPCloseButton : MonoBehaviour
{
   public UIPanel iapScreenPanel;
   public BoostManager boostManager;
   public void OnButtonPressed()
   {
      iapScreenPanel.Dismiss();
   }
}
