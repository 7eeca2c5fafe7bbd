/*
 * GameScreen handler for the language panel: escape pops the panel, and the other callbacks only
 * log.
 */
using UnityEngine;


public class LanguageManager : MonoBehaviour, GameScreen
{
   public bool verbose = false;

   bool _updated = false;

   void Start()
   {
      UpdateInfo();
   }

   void Update()
   {  
      // Edge-triggered: UpdateInfo runs once each time the language panel becomes current, and the
      // flag resets when it stops being current.
      if (!_updated && isOnLanguageScreen)
      {
         _updated = true;
         UpdateInfo();
      }
      else if (_updated && !isOnLanguageScreen)
      {
         _updated = false;
      }
   }

   
   bool isOnLanguageScreen
   {
      get
      {
         // Compares the panel manager's current panel name, and is false when FlowManager is
         // absent.
         return FlowManager.instance && FlowManager.instance.currentPanelName == "Language Screen";
      }  
   }

   void UpdateInfo()
   {
      
   }

   public void userPressedEscape()
   {
      Log("userPressedEscape");
      FlowManager.instance.popPanel();
   }
   
   public void appEnteredForeground()
   {
      Log("appEnteredForeground");
   }
   
   public void servePanel()
   {
   }
   
   public void unservePanel()
   {
      
   }
   void Log(string text)
   {
      if (verbose)
         Debug.Log("LanguageManager::Log "+gameObject.name+" is "+text);
   }
}
