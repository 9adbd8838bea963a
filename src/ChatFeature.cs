/*
 * A chat box that opens on Return or through OnOpenChat, sends the trimmed text through TankOnline
 * and echoes it into GameMsgText. Sending is rate limited: each sent message raises chatCount,
 * input is refused once it reaches CHAT_MAX, and a coroutine started in OnEnable lowers it by one
 * every 5 seconds. The isShow flag, cleared only 0.2 s after the box closes, stops Return from
 * reopening it during that window.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ChatFeature : MonoBehaviour 
{


    public InputField chat;
    /// <summary>
    /// Messages sent that have not yet decayed. It is not reset in OnEnable, so the count carries
    /// over a disable and re-enable.
    /// </summary>
    int chatCount;
    bool isShow;
    public const int CHAT_MAX = 5;

    void OnEnable()
    {
        chat.gameObject.SetActive(false);
        StartCoroutine(_ReduceChatCount());
    }

    void OnDisable()
    {
        // Stops the decay loop and any pending isShow reset.
        StopAllCoroutines();
    }

    void Update () 
    {
        // Opens only when the box is hidden and isShow is false, so the delay in _WaitToSetFalse
        // blocks this branch.
        if(Input.GetKeyDown(KeyCode.Return) && !chat.gameObject.activeSelf && !isShow)
        {
            isShow = true;
            chat.gameObject.SetActive(true);
            chat.ActivateInputField();
            chat.Select();
            GB.Log("showwwwwwwwwwwwwwww");
        }
	}

    public void OnOpenChat()
    {   
        if (chat.gameObject.activeSelf)
        {
            chat.gameObject.SetActive(false);
            isShow = false;
        }
        else
        {
            chat.gameObject.SetActive(true);
            isShow = true;
            chat.ActivateInputField();
            chat.Select();
        }
    }

    public void OnEndInput(string val)
    {
        // With 5 quick sends chatCount is 5, so a sixth is refused. After 5 s it drops to 4 and
        // one more is allowed. A refused message stays in the field.
        if (chatCount >= CHAT_MAX)
        {
            GB.Log("Can not chat");
        }
        else
        {
            if (val.Trim().Length > 0)
            {
                GB.Log(val);
                // send network message

                TankOnline.instance.SendChatMessage(val.Trim());
                chatCount++;
               
                chat.text = string.Empty;

                // Rich-text line with the local name in bold lime, shown locally because the
                // network send does not echo here.
                string str = "[<b><color=\"lime\">" + TankOnline.instance.myName + "</color></b>]: " + val.Trim();
                GameMsgText.instance.PushMsg(str);
            }
        }
        
        // The box closes whether the message was sent, blank or refused.
        chat.gameObject.SetActive(false);
        StartCoroutine(_WaitToSetFalse());        
    }

    IEnumerator _WaitToSetFalse()
    {
        yield return new WaitForSeconds(0.2f);
        // isShow follows the box's state 0.2 s after closing.
        if (chat.gameObject.activeSelf)
            isShow = true;
        else
            isShow = false;
    }

    IEnumerator _ReduceChatCount()
    {
        while (true)
        {
            yield return new WaitForSeconds(5);

            // Never goes below zero.
            if (chatCount > 0)
                chatCount--;

            GB.Log(chatCount);
        }
    }
}
