/*
 * Keeps a yes/no dialog's name and category in a Hashtable built in Start. Each button handler
 * adds the chosen action to that table and raises an event with it. The close button reports
 * through userSelectedNo, using the action "close".
 */
using UnityEngine;
using System;
using System.Collections;

public class MMBooleanDialog : MonoBehaviour {

    public event Action<Hashtable> userSelectedYes;
    public event Action<Hashtable> userSelectedNo;

    public string dialogName;
    public string dialogCategory;

    /// <summary>
    /// The same table instance is passed to listeners on every press. A listener that keeps it will
    /// see later overwrites of the action entry.
    /// </summary>
    Hashtable _data;

    public string nameKey{ get{ return "name"; } }
    public string actionKey{ get{ return "action"; } }
    public string categoryKey{ get{ return "category"; } }

	void Start() {
        _data = new Hashtable();
        _data[this.nameKey] = this.dialogName;
        _data[this.categoryKey] = this.dialogCategory;
	}

    void userSelectedYesButton(){
        _data[this.actionKey] = "yes";
        if (userSelectedYes != null)
            userSelectedYes(_data);
    }

    void userSelectedNoButton(){
        _data[this.actionKey] = "no";
        if (userSelectedNo != null)
            userSelectedNo(_data);
    }

    /// <summary>
    /// Closing is reported as a no. The action value "close" is what tells the two apart.
    /// </summary>
    void userSelectedXButton() {
        _data[this.actionKey] = "close";
        if (userSelectedNo != null)
            userSelectedNo(_data);
    }
}
