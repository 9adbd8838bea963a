/*
 * Lobby screen controller, reachable through the static instance set in Awake. It keeps two dialog
 * stacks. Opening a dialog moves the current one from stack to stackPrevious, and back closes the
 * current one and restores the last previous one. When nothing is open, back or Escape disconnects
 * and returns to the menu. It also redraws the room list every frame, switches between the list
 * and room detail, and starts server changes, name changes, quick play and the online map.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class HUDRoom : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; RoomPasswordDialog and SelectServerDialog reach the HUD through instance.
    /// </summary>
    public static HUDRoom _instance;

    public GameObject backButton;

    public BaseDialog optionDialog;
    public BaseDialog buyGoldDialog;

    public Text goldBar;
    public GameObject roomList;
    public InRoom inRoom;
    public RoomPasswordDialog passwordDialog;
    public EnterNameDialog enterNameDialog;
    public TankMsgDialog tankDialog;
    
    public Text tankName;
    public Text currentServerName;
    public SelectServerDialog selectServerDialog;

    /// <summary>
    /// Holds at most one dialog, because each push is preceded by HandlePreviousDialog or a pop.
    /// </summary>
    Stack<BaseDialog> stack = new Stack<BaseDialog>();
    /// <summary>
    /// Dialogs hidden by a newer one, restored one per back press. For example, with options open,
    /// opening buy gold moves options here. Back closes buy gold and restores options, and a second
    /// back empties both stacks.
    /// </summary>
    Stack<BaseDialog> stackPrevious = new Stack<BaseDialog>();

    public static HUDRoom instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        // Publishes the scene's message dialog so other scripts can use TankMsgDialog.instance.
        TankMsgDialog.instance = tankDialog;
        tankDialog.gameObject.SetActive(true);
    }


    // Use this for initialization
    void Start () 
    {
        AnalysticManager.instance.SendScreenHit("menu_multiplayer");
        UpdateGoldBar();
        
        tankName.text = PlayerPrefs.GetString("tankname");

        StartCoroutine(_WaitToCheckCommand());
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Runs every frame against the roomList object.
        RoomRowView.ShowRooms(roomList);

        if(Input.GetKeyUp(KeyCode.Escape))
        {
            OnBackButton();
            return;
        }
	}

    public void OnBackButton()
    {
        if(stack.Count > 0)
        {   
            BaseDialog dialog = stack.Pop();
            if(dialog != null)
            {   
                dialog.PopOutScene();
                CheckForBackButton();
            }   
        }
        else
        {            
            // Reached only when both stacks are empty, because back always refills stack from
            // stackPrevious first.
            TankOnline.instance.Disconnect();
            SceneManager.instance.LoadScene(SceneName.menu);
        }

        if(stackPrevious.Count > 0)
        {
            BaseDialog prev = stackPrevious.Pop();
            prev.PushOnScene();
            stack.Push(prev);
        }
    }

    public void OnBuyGoldButton()
    {
        // Pressing the button of the dialog already shown does nothing.
        if(stack.Contains(buyGoldDialog))
            return;

        HandlePreviousDialog();

        buyGoldDialog.PushOnScene();
        stack.Push(buyGoldDialog);
        CheckForBackButton();
    }

    public void OnOptionButton()
    {
        if(stack.Contains(optionDialog))
            return;

        HandlePreviousDialog();

        optionDialog.PushOnScene();
        stack.Push(optionDialog);
        CheckForBackButton();
    }

    public void OnChangeTankName()
    {
        // Both callbacks are replaced on each call. OK re-reads the name that EnterNameDialog.OnOK
        // just saved.
        enterNameDialog.OKCallback = () => { tankName.text = PlayerPrefs.GetString("tankname"); };
        enterNameDialog.ErrorCallback = (string msg) => { 

            tankDialog.SetMessage("Please enter your tank name!").SetOnOKListener((dialog)=>{
                dialog.Hide();
            }).Show();
        };

        enterNameDialog.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the shown dialog and keeps it for a later back press.
    /// </summary>
    void HandlePreviousDialog()
    {
        if(stack.Count > 0)
        {
            BaseDialog previous = stack.Pop();
            previous.PopOutScene();
            stackPrevious.Push(previous);
        }
    }

    void CheckForBackButton()
    {
        // Fades the back button in only while some dialog is shown or waiting.
        if(stack.Count > 0 || stackPrevious.Count > 0)
        {
            StartCoroutine(_FadeInUI(backButton.GetComponent<Image>()));
        }
    }

    IEnumerator _FadeOutUI(Image image)
    {
        float alpha = image.color.a;

        while (true)
        {
            yield return new WaitForSeconds(0.001f);

            alpha -= 0.04f;

            if (alpha <= 0)
            {
                break;
            }

            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
        }
        image.gameObject.SetActive(false);
    }

    /// <summary>
    /// Raises alpha by 0.04 per wait from its current value. From 0 this takes about 25 steps,
    /// clamped at exactly 1.
    /// </summary>
    IEnumerator _FadeInUI(Image image)
    {
        image.gameObject.SetActive(true);
        float alpha = image.color.a;

        while (true)
        {
            yield return new WaitForSeconds(0.001f);

            alpha += 0.04f;
            if (alpha >= 1)
            {
                alpha = 1;
            }

            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);

            if (alpha >= 1)
            {
                break;
            }
        }
    }

    public void UpdateGoldBar()
    {
        // Group-separated with no decimals, e.g. 1234567 becomes "1,234,567".
        goldBar.text = UserData.instance.GoldBar.ToString("#,##0");
    }

    IEnumerator _WaitToCheckCommand()
    {
        yield return new WaitForSeconds(0.5f);

        if(!string.IsNullOrEmpty(Tank3D.currentCommand))
        {
        }
    }

    public void OnExitRoom()
    {
          
    }

    public void ShowCreateRoom()
    {
        // Hides the list and shows the room detail panel.
        roomList.SetActive(false);
        inRoom.ShowRoomDetail();
    }

    /// <summary>
    /// The server names a room to play in; its reply (TankNetworkManager.Update) connects to it.
    /// </summary>
    public void OnQuickPlay()
    {
        TankOnline.instance.QuickPlayRequest();
    }

    public void ShowRoomList()
    {
        roomList.SetActive(true);
        inRoom.CloseRoomDetail();
    }

    public void ChangeServer()
    {
        // Makes SelectServerDialog.OnExit just hide itself instead of loading the menu.
        selectServerDialog.enableFromIniter = false;
        selectServerDialog.gameObject.SetActive(true);
        selectServerDialog.ShowServerList();
    }

    public void OnCreatedRoom()
    {
        // Marks online play before the map scene loads.
        Tank3D.isOnlinePlaying = true;
        TankOnline.instance.status = ConnectStatus.OnPlaying;

        SceneManager.instance.LoadScene(SceneName.online_map1);
    }
}
