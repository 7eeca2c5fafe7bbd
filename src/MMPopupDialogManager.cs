/*
 * Spawns the endless-mode survey dialog from a prefab and listens for its yes/no events. On either
 * answer it logs the dialog's category, name and action to AnalyticsManager, unsubscribes, moves
 * the dialog off-screen and destroys it. Only one dialog is tracked, so presenting again
 * overwrites _currentDialog.
 */
using UnityEngine;
using System.Collections;

public class MMPopupDialogManager : MonoBehaviour {

    public MMBooleanDialog endlessAdDialogPrefab;

    MMBooleanDialog _currentDialog;

    public void presentEndlessModeSurveyCentered(){
        // The centered position is the origin, pulled 25 units toward negative z.
        presentEndlessModeSurvey(new Vector3(0, 0, -25));
    }

    public void presentEndlessModeSurvey(Vector3 atPosition){
        _currentDialog = (MMBooleanDialog) Instantiate(endlessAdDialogPrefab);
        _currentDialog.transform.localPosition = atPosition;
        _currentDialog.userSelectedNo += userHitNo;
        _currentDialog.userSelectedYes += userHitYes;
    }
    
    void handleDataAndDismiss(Hashtable data){
        // The keys are read from _currentDialog, so it must still be set when the event arrives.
        sendAnalytics("ui", (string) data[_currentDialog.categoryKey], (string) data[_currentDialog.nameKey], (string) data[_currentDialog.actionKey]);
        _currentDialog.userSelectedNo -= userHitNo;
        _currentDialog.userSelectedYes -= userHitYes;
        _currentDialog.transform.localPosition = new Vector3(-1000,-1000,1000);
        // Destroy takes effect at the end of the frame. The move above is what hides the dialog
        // straight away.
        Destroy(_currentDialog.gameObject);
        _currentDialog = null;
    }

    void userHitNo(Hashtable data){
        handleDataAndDismiss(data);
    }

    void userHitYes(Hashtable data){
        handleDataAndDismiss(data);
    }

    void sendAnalytics(string mainCategoryFolder, string categoryFolder, string folder, string eventName){
        // Nothing is logged when there is no live instance. The three category statics are set
        // before logEvent reads them.
        if(AnalyticsManager.instance){
            AnalyticsManager.category1 = mainCategoryFolder;
            AnalyticsManager.category2 = categoryFolder;
            AnalyticsManager.category3 = folder;
            AnalyticsManager.instance.logEvent(eventName);
        }
    }
}
