/*
 * Joins a password-protected room. OnOK shows the shared message dialog with a waiting text and a
 * result callback. It then sends a join request for data.port.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;

public class RoomPasswordDialog : MonoBehaviour 
{

    public InputField password;

    public S_ROOM_DATA data;

    void Start()
    {
    
    }

    public void OnCancel()
    {
        gameObject.SetActive(false);
    }

    public void OnOK()
    {
        HUDRoom.instance.tankDialog.gameObject.SetActive(true);
        HUDRoom.instance.tankDialog.SetTitle("Message").SetMessage("Entering the room...").
        SetCallback((dialog, result) => {

            if(string.IsNullOrEmpty(result))
            {
                TankNetworkManager.instance.ConnectToRoom(data);
            }
            else
            {
                dialog.SetMessage(result);
                dialog.SetOnOKListener((d)=>{
                    d.Hide();
                });
            }

        }).Show();


        string pass = password.text.Trim();

        // A 12-character password sends only its first 10 characters.
        if(pass.Length > 10)
            pass = pass.Substring(0,10);

        TankNetworkManager.instance.JoinRoomRequest(data.port, pass);
    }
}
