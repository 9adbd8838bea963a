/*
 * Clicking a row hides the server list, shows the connecting view and copies the row's server into
 * TankOnline before asking TankNetworkManager to connect. The callback then opens the room list
 * and closes the dialog on success, or shows an error message and the server list on any other
 * result.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// One row of SelectServerDialog's server list. A click saves the server as "selected_server"
/// (Base64 of {ip, port, name}, what SelectServerDialog.Start reads) and connects to it.
/// </summary>
public class SelectServerRowView : MonoBehaviour
{
    public Text text;
    public string currentIp;
    public int currentPort;
    public string currentName;

    public void OnClick()
    {
        JSONClass node = new JSONClass();
        node["ip"] = currentIp;
        // The port is stored as its decimal text, so 7777 is saved as "7777".
        node["port"] = currentPort.ToString();
        node["name"] = currentName;
        PlayerPrefs.SetString("selected_server", node.SaveToBase64());
        PlayerPrefs.Save();

        SelectServerDialog dialog = HUDRoom.instance.selectServerDialog;
        dialog.content.SetActive(false);
        dialog.connectingObj.SetActive(true);

        TankOnline.instance.server = currentIp;
        TankOnline.instance.port = currentPort;
        HUDRoom.instance.currentServerName.text = currentName;

        // Any status other than Connected is treated as a failure, including Connecting or
        // Disconnected.
        TankNetworkManager.instance.ConnectToserver((status) => {
            if (status == ConnectStatus.Connected)
            {
                dialog.roomListObj.SetActive(true);
                dialog.gameObject.SetActive(false);
                return;
            }

            TankMsgDialog.instance.SetMessage(LanguageManager.instance.GetStringByKey("cannot_connect")).
            SetTitle(LanguageManager.instance.GetStringByKey("message")).SetOnOKListener((d) => {
                d.Hide();
            }).Show();

            // This runs right after the message is shown, not after OK is pressed.
            dialog.ShowServerList();
        });
    }
}
