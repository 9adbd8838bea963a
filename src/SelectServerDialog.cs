/*
 * Chooses and connects to a game server. Start reads a previously chosen server, stored as base64
 * JSON under "selected_server", into TankOnline's server and port and the HUD label, then
 * connects. On success it shows the room list and hides itself. On failure it shows a message and
 * falls back to the list. ShowServerList fetches servers from APIService and clones the prototype
 * row for each listed one.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class SelectServerDialog : MonoBehaviour 
{

    public GameObject roomListObj;
    public GameObject connectingObj;

    public GameObject content;
    public RectTransform contentRect;

    public SelectServerRowView prototype;

    /// <summary>
    /// True when opened at scene start; HUDRoom.ChangeServer clears it.
    /// </summary>
    [HideInInspector]
    public bool enableFromIniter = true;

    [HideInInspector]
    public List<SelectServerRowView> list = new List<SelectServerRowView>();



	// Use this for initialization
	void Start () 
    {
        string jsonstr = PlayerPrefs.GetString("selected_server",string.Empty);

        // With no saved server the list is shown right away.
        if(jsonstr == string.Empty)
        {
            ShowServerList();

            return;            
        }

        // Hides the list and shows the connecting indicator while the connection is attempted.
        content.SetActive(false);
        connectingObj.SetActive(true);

        JSONNode node = JSONNode.LoadFromBase64(jsonstr);
        TankOnline.instance.server = node["ip"].Value;
        TankOnline.instance.port = node["port"].AsInt;
        HUDRoom.instance.currentServerName.text = node["name"].Value;

        TankNetworkManager.instance.ConnectToserver((status)=>{
            if(status == ConnectStatus.Connected)
            {
                roomListObj.SetActive(true);
                gameObject.SetActive(false);
                return;
            }

            TankMsgDialog.instance.SetMessage(LanguageManager.instance.GetStringByKey("cannot_connect")).
            SetTitle(LanguageManager.instance.GetStringByKey("message")).SetOnOKListener((dialog)=>{
                dialog.Hide();
            }).Show();

            ShowServerList();
        });
	}


    public void ShowServerList()
    {
        connectingObj.SetActive(false);        
        
        // Old rows are destroyed so repeated calls do not duplicate entries.
        foreach(SelectServerRowView c in list)
        {
            Destroy(c.gameObject);
        }

        list.Clear();        

        APIService.instance.GetServerList((JSONArray json)=>{

            // Activated so clones start active, then hidden again so the template itself never
            // shows.
            prototype.gameObject.SetActive(true);
            int realCount = 0;

            for(int i = 0; i < json.Count; i++)
            {
                // Only servers flagged enable are shown, unless the debug flag is set.
                if(json[i]["enable"].AsBool || GB.debug)
                {
                    realCount++;
                    RenderServer(json[i]);
                }
            }

            // 80 units per shown row, e.g. 3 enabled servers give a height of 240.
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x,(realCount * 80));

            prototype.gameObject.SetActive(false);
            content.SetActive(true);
        });       
    }

    void RenderServer(JSONNode node)
    {
        GameObject obj = Instantiate(prototype.gameObject);
        // Reparenting this way keeps world scale, so local scale is reset to one.
        obj.transform.parent = prototype.transform.parent;
        obj.transform.localScale = Vector3.one;

        SelectServerRowView view = obj.GetComponent<SelectServerRowView>();
        list.Add(view);

        view.text.text = node["name"].Value;
        // The row keeps the server's ip, port and name for when it is chosen.
        view.currentIp = node["ip"].Value;
        view.currentPort = node["port"].AsInt;
        view.currentName = node["name"].Value;

    }

    public void OnExit()
    {
        // Leaving a start-up selection goes to the menu; from the lobby the dialog only closes.
        if(enableFromIniter)
        {
            SceneManager.instance.LoadScene(SceneName.menu);
            return;
        }

        gameObject.SetActive(false);
    }
}
