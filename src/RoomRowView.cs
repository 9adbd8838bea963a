using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One row of the lobby's room list, cloned from the hidden prototype row inside HUDRoom.roomList.
/// A click opens the room's password dialog with an empty password.
/// </summary>
public class RoomRowView : MonoBehaviour
{
    public Text text;
    public S_ROOM_DATA data;

    /// <summary>
    /// Keeps the rows in step with RoomLogic's list: a row for each room, a replaced or closed
    /// room's row destroyed.
    /// </summary>
    public static void ShowRooms(GameObject roomList)
    {
        List<S_ROOM_DATA> rooms = TankOnline.instance.roomLogic.GetRooms();
        List<S_ROOM_DATA> shown = new List<S_ROOM_DATA>();
        RoomRowView prototype = null;

        foreach(RoomRowView row in roomList.GetComponentsInChildren<RoomRowView>(true))
        {
            if(!row.gameObject.activeSelf)
                prototype = row;
            else if(rooms.Contains(row.data))
                shown.Add(row.data);
            else
                Destroy(row.gameObject);
        }

        foreach(S_ROOM_DATA room in rooms)
        {
            if(shown.Contains(room))
                continue;

            GameObject obj = Instantiate(prototype.gameObject);
            obj.transform.parent = prototype.transform.parent;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);

            RoomRowView view = obj.GetComponent<RoomRowView>();
            view.data = room;
            view.text.text = room.keyPlayer;
        }
    }

    public void OnClick()
    {
        RoomPasswordDialog dialog = HUDRoom.instance.passwordDialog;
        dialog.data = data;
        dialog.password.text = string.Empty;
        dialog.gameObject.SetActive(true);
    }
}
