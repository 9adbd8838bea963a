/*
 * Edits the saved tank name. Start fills the field from the "tankname" PlayerPrefs key. OnOK trims
 * the name and rejects an empty one through ErrorCallback, keeping the dialog open. Otherwise it
 * saves the name, sets TankOnline.instance.myName, hides the dialog and calls OKCallback. Each
 * callback is optional.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class EnterNameDialog : MonoBehaviour {

    public InputField name;
    public Action OKCallback {get;set;}
    public Action CancelCallback { get; set; }
    public Action<string> ErrorCallback {get;set;}

    void Start()
    {
        name.text = PlayerPrefs.GetString("tankname",string.Empty);
    }

    public void OnOK()
    {
        string tankname = name.text.Trim();
        if(string.IsNullOrEmpty(tankname))
        {
            if(ErrorCallback != null)
                ErrorCallback("Please enter your tank name!");
            return;
        }

        PlayerPrefs.SetString("tankname",tankname);
        PlayerPrefs.Save();
        TankOnline.instance.myName = tankname;

        gameObject.SetActive(false);

        if(OKCallback != null)
            OKCallback();
    }

    public void OnCancel()
    {
        gameObject.SetActive(false);

        if(CancelCallback != null)
            CancelCallback();
    }
}
