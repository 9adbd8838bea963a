/*
 * Turns player input into BaseTank moves and shots. Joystick events and the Horizontal and
 * Vertical axes drive playerTank.Move, while a finished touch is raycast into the scene and
 * becomes a shot. In online play the shot is sent through TankOnline, otherwise it is fired
 * locally. The isJoying flag and IsTouchOnButton keep joystick drags and taps on UI from firing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class JoystickController : MonoBehaviour
{
    public BaseTank playerTank;
	//Joystick for plr1
	public EasyJoystick joystick;
	public static JoystickController instance;
	/// <summary>
	/// Set by every joystick move and cleared at the end of the frame after the move ends; while it
	/// is set, the first touch never fires.
	/// </summary>
	bool isJoying = false;

	void OnEnable() {
		// On the macOS player the stick is switched off and its events are not subscribed;
		// OnDisable checks the same platform, so it only unsubscribes what was subscribed here.
		if (Application.platform.Equals (RuntimePlatform.OSXPlayer)) {
			joystick.enable = false;
		} else {
			EasyJoystick.On_JoystickMove += On_JoystickMove;
			EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
		}
		instance = this;
	}
	
	void OnDisable() {
		if (!Application.platform.Equals(RuntimePlatform.OSXPlayer)) {
			EasyJoystick.On_JoystickMove -= On_JoystickMove;
			EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
		}
		instance = null;
	}

	void OnDestroy() {
		EasyJoystick.On_JoystickMove -= On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
	}
	
	void On_JoystickMoveEnd(MovingJoystick move) {
		if (playerTank != null && playerTank.isActiveAndEnabled) playerTank.StopMove();
		
		StartCoroutine(_WaitToResumeFire());
	}
	
	void On_JoystickMove(MovingJoystick move)
	{
        if (Tank3D.isPause) return;
		isJoying = true;
		
		
		float joyPositionX = move.joystickAxis.x;
		float joyPositionY = move.joystickAxis.y;
		
		Vector3 dir = new Vector3 (joyPositionX, joyPositionY, 0);
		
		// The last Normalize turns any non-zero axis into a unit vector, so Move gets a direction
		// of length one however far the stick is pushed: axis (0.3, 0.4) becomes (0.6, 0.8) and
		// stays there, and a zero axis stays zero.
		dir *= 2;
		
		if (dir.magnitude > 1) dir.Normalize();
		dir.Normalize ();

		if (playerTank != null && playerTank.isActiveAndEnabled) {
			playerTank.Move(dir.x, dir.y);
		}
	}
	
	/// <summary>
	/// Waiting for the end of the frame keeps isJoying set for the rest of the frame in which the
	/// stick was released, so a touch ending in that frame is not read as a tap to fire.
	/// </summary>
	IEnumerator _WaitToResumeFire() {
		yield return new WaitForEndOfFrame ();
		
		isJoying = false;
	}

	void Update () {
        if (Tank3D.isPause) return;

		// The vertical axis goes into z and reaches Move as its second argument, in the same place
		// as the joystick's y.
		Vector3 directionAndroid = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));      
        if (directionAndroid != Vector3.zero)
        {
            // The length is clamped to 1 and then squared: axis (0.5, 0) gives (0.25, 0), and (1,
            // 1) has length 1.41, clamped to 1, which gives about (0.71, 0.71).
            float directionLength = directionAndroid.magnitude;
            directionAndroid = directionAndroid / directionLength;
            directionLength = Mathf.Min(1f, directionLength);
            directionLength = directionLength * directionLength;
            directionAndroid = directionAndroid * directionLength;
			
			if (playerTank != null && playerTank.isActiveAndEnabled) {
				playerTank.Move(directionAndroid.x, directionAndroid.z);
			}
        }

        // A second finger fires when it lifts, even while the joystick is in use, because isJoying
        // is not checked here.
        if (Input.touchCount > 1 && !IsTouchOnButton())
        {
            if (Input.GetTouch(1).phase == TouchPhase.Ended)
            {
				Vector2 screenPoint = Input.GetTouch(1).position;
                
				Ray ray;
				RaycastHit hit;
				ray = Camera.main.ScreenPointToRay (screenPoint);
				if (playerTank != null && Physics.Raycast (ray, out hit)) {
                    Vector3 pos = hit.point - playerTank.transform.position;
                    pos.Normalize();
					if (playerTank != null) {
                        // Online, the shot is only sent to TankOnline and is not fired locally.
                        // Fly and Trap cannons send the world hit point, and every other cannon
                        // sends the normalized direction from the tank.
                        if (TankOnline.instance != null && TankOnline.instance.status == ConnectStatus.OnPlaying) {
                             if (playerTank.GetCannonType() == CannonType.Fly_Cannon || playerTank.GetCannonType() == CannonType.Trap_Cannon) {
                                TankOnline.instance.SendMyFire(hit.point.x, hit.point.z);
                             }
                             else {
                                 TankOnline.instance.SendMyFire(pos.x, pos.z);
                             }
                        }
                        else
						    playerTank.Fire (new Vector3(pos.x, 0f, pos.z), true, hit.point);
					}
				}
            }
        }

		if (Input.touchCount > 0 && !isJoying) {
			if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
				RaycastHit hit;
				if (playerTank != null && Physics.Raycast(ray, out hit) && !IsTouchOnButton())
				{
                    Vector3 pos = hit.point - playerTank.transform.position;
                    pos.Normalize();

					if (playerTank != null)
                    {
                        if (TankOnline.instance != null && TankOnline.instance.status == ConnectStatus.OnPlaying)
                        {
                            if (playerTank.GetCannonType() == CannonType.Fly_Cannon || playerTank.GetCannonType() == CannonType.Trap_Cannon)
                            {
                                TankOnline.instance.SendMyFire(hit.point.x, hit.point.z);
                            }
                            else
                            {
                                TankOnline.instance.SendMyFire(pos.x, pos.z);
                            }
                        }
                        else
                            playerTank.Fire(new Vector3(pos.x, 0f, pos.z), true, hit.point);
                    }
				}
			}
		}
	}

	public void SetRightJoystick()
	{
		joystick.JoyAnchor = EasyJoystick.JoystickAnchor.LowerRight;
	}

	public void SetLeftJoystick()
	{
		joystick.JoyAnchor = EasyJoystick.JoystickAnchor.LowerLeft;
	}

    /// <summary>
    /// Returns true when a touch or the pointer is over UI, or when a UI object is selected. If the
    /// topmost UI hit at the mouse position is named "gamemsg", it returns false at once, so a tap
    /// on that object still fires.
    /// </summary>
    bool IsTouchOnButton()
    {
        EventSystem eventSystem = EventSystem.current;

        // khởi tạo đối tượng PointerEvenData để thực hiện raycast
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        // lấy vị trí hiện tại theo cursor mouse hoặc touch
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        // khởi tạo danh sách chứa result
        List<RaycastResult> results = new List<RaycastResult>();
        // thực hiện raycast in eventsystem
        eventSystem.RaycastAll(eventDataCurrentPosition, results);
        // check xem có view nào đang hoạt động không
        if (results.Count > 0)
        {
            if (results[0].gameObject.name == "gamemsg")
                return false;
        }

        foreach (Touch t in Input.touches)
        {
            if (eventSystem.IsPointerOverGameObject(t.fingerId))
            {
                return true;
            }
        }

        if (eventSystem.IsPointerOverGameObject())
        {
            return true;
        }

        if (eventSystem.currentSelectedGameObject != null)
        {
            return true;
        }

        return false;
    }
}
