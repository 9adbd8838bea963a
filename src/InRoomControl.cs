using UnityEngine;

/// <summary>
/// The controls of the room detail panel (InRoom.control). Create asks the server for a new room;
/// its reply (TankNetworkManager.Update) connects to it.
/// </summary>
public class InRoomControl : MonoBehaviour
{
    public void OnCreateRoom()
    {
        TankOnline.instance.CreateRoomRequest(new S_ROOM_DATA());
    }
}
