using UnityEngine;

/// <summary>
/// The controls of the room detail panel (InRoom.control).
/// </summary>
public class InRoomControl : MonoBehaviour
{
}
