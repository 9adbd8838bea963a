using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Online scene object: starts the own tank on its first spawn, and each frame turns the room's
/// tank list into tanks on the map (new ones appear, leavers go, the dead come back) and shows the
/// other players' chat.
/// </summary>
public class GameNetworkListener : MonoBehaviour
{
    public static GameNetworkListener instance;

    /// <summary>
    /// Set by the network logic (S_FIRST_SPAWN) and acted on in Update.
    /// </summary>
    public static byte otherFlag;

    [HideInInspector]
    public OnlineMyTank myTank;

    /// <summary>
    /// The remote tank prefab, holding an OnlineTankController.
    /// </summary>
    public GameObject tankPrefab;

    List<OnlineTankController> tanks = new List<OnlineTankController>();

    void Awake()
    {
        instance = this;
        otherFlag = 0;
    }

    void Update()
    {
        TankOnline online = TankOnline.instance;

        if (otherFlag == (byte)ResponseType.S_FIRST_SPAWN)
        {
            otherFlag = 0;
            // The tank that registered first may have swapped itself for the selected tank.
            if (myTank == null)
                myTank = (OnlineMyTank)Tank3D.myTank;
            myTank.SpawnAndStartGame();
        }

        OnlineTanker tanker = online.GetFirstTankThatIsNotRendered();
        if (tanker != null)
        {
            tanker.wasRendered = true;
            GameObject obj = Instantiate(tankPrefab);
            obj.transform.position = new Vector3(tanker.xAxis, 0, tanker.zAxis);
            OnlineTankController tank = obj.GetComponent<OnlineTankController>();
            tank.onlineData = tanker;
            tank.playerId = tanker.id;
            tanks.Add(tank);
        }

        for (int i = tanks.Count - 1; i >= 0; i--)
        {
            if (tanks[i].onlineData.willRemove)
            {
                Destroy(tanks[i].gameObject);
                tanks.RemoveAt(i);
            }
        }

        foreach (OnlineTanker t in online.TankList)
        {
            if (t.willReborn)
            {
                t.willReborn = false;
                t.health = t.maxHealth;
                t.xAxis = t.rebornX;
                t.zAxis = t.rebornZ;
                GameObject obj = t.id == online.myId ? myTank.gameObject : null;
                foreach (OnlineTankController tank in tanks)
                {
                    if (tank.onlineData == t)
                        obj = tank.gameObject;
                }

                if (obj != null)
                {
                    obj.transform.position = new Vector3(t.rebornX, obj.transform.position.y, t.rebornZ);
                    obj.SetActive(true);
                    if (t.id == online.myId)
                        JoystickController.instance.joystick.visible = true;
                }
            }

            if (t.lastChat != null)
            {
                GameMsgText.instance.PushMsg("[<b>" + t.playerName + "</b>]: " + t.lastChat);
                t.lastChat = null;
            }
        }
    }

    /// <summary>
    /// Leaving the match scene leaves the room.
    /// </summary>
    void OnDestroy()
    {
        Tank3D.isOnlinePlaying = false;
        if (TankOnline.instance != null && TankOnline.instance.status == ConnectStatus.OnPlaying)
            TankOnline.instance.SendOutRoom();
    }
}
