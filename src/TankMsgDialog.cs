/*
 * Shows a single shared dialog with a title, a message and up to two buttons. Callers chain
 * SetTitle, SetMessage and the listener setters, then call Show. Each listener setter turns its
 * button on and lays the buttons out: a lone button sits at x 0, and a pair sits at x -85 and 85.
 * Hide turns both buttons off and clears both listeners, so they must be set again before each
 * showing.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TankMsgDialog : MonoBehaviour
{
    public static TankMsgDialog _instance;
    public Text title;
    public Text content;
    public GameObject okButton;
    public GameObject cancelButton;

    Action<TankMsgDialog> okAction;
    Action<TankMsgDialog> cancelAction;
    public Action<TankMsgDialog, string> callbackAction;

    public static TankMsgDialog instance
    {
        get
        {
            return _instance;
        }

        set
        {
            _instance = value;
        }
    }

    void Awake()
    {
        // Awake stores this object in the static field, then hides it so it starts inactive with
        // no buttons.
        instance = this;
        Hide();
    }

    public TankMsgDialog SetTitle(string text)
    {
        title.text = text;
        return this;
    }

    public TankMsgDialog SetMessage(string msg)
    {
        content.text = msg;
        return this;
    }

    public TankMsgDialog SetOnOKListener(Action<TankMsgDialog> okCallback)
    {
        // If Cancel was set first, this call moves both buttons to -85 and 85. So either call
        // order ends in the same layout.
        if (null == cancelAction)
        {
            okButton.transform.localPosition = new Vector3(
                0.0f,
                okButton.transform.localPosition.y,
                okButton.transform.localPosition.z);
        }
        else
        {
            okButton.transform.localPosition = new Vector3(
                -85.0f,
                okButton.transform.localPosition.y,
                okButton.transform.localPosition.z);

            cancelButton.transform.localPosition = new Vector3(
                85.0f,
                cancelButton.transform.localPosition.y,
                cancelButton.transform.localPosition.z);
        }
        okButton.SetActive(true);
        okAction = okCallback;
        return this;
    }

    public TankMsgDialog SetOnCancelListener(Action<TankMsgDialog> cancelCallback)
    {       
        if (null == okAction)
        {
            cancelButton.transform.localPosition = new Vector3(
                0.0f,
                cancelButton.transform.localPosition.y,
                cancelButton.transform.localPosition.z);
        }
        else
        {
            okButton.transform.localPosition = new Vector3(
                -85.0f,
                okButton.transform.localPosition.y,
                okButton.transform.localPosition.z);

            cancelButton.transform.localPosition = new Vector3(
                85.0f,
                cancelButton.transform.localPosition.y,
                cancelButton.transform.localPosition.z);
        }
        cancelButton.SetActive(true);
        cancelAction = cancelCallback;
        return this;
    }

    public TankMsgDialog SetCallback(Action<TankMsgDialog, string> callback)
    {
        callbackAction = callback;
        return this;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {           
        okButton.SetActive(false);
        cancelButton.SetActive(false);
        okAction = null;
        cancelAction = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Does not close the dialog. The OK listener must call Hide itself if the dialog should close.
    /// </summary>
    public void OnOKButton()
    {
        if (null != okAction)
        {
            okAction(this);
        }
    }

    public void OnCancelButton()
    {
        if (null != cancelAction)
        {
            cancelAction(this);
        }
    }

    /// <summary>
    /// Hide never clears callbackAction. It stays until SetCallback replaces it.
    /// </summary>
    public void RunCallback(string msg)
    {
        if (null != callbackAction)
        {
            callbackAction(this, msg);
        }
    }

}
