/*
 * Login, logout and friend-request entry points with empty bodies; IsLogin always returns false
 * and no callback is ever invoked.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class FBManager : MonoSingleton<FBManager> {


	private Action<int> _friendsRequestedCallBack;

	// Use this for initialization
	void Start () 
	{
	}

	public void RequestFriends(Action<int> friendsRequestedCallBack = null)
	{
	}

	public void Login(Action<bool> callback)
	{
	}


	public void OnInitComplete()
	{
	}

	public bool IsLogin()
	{
		return false;
	}

	public void Logout()
	{
	}
}
