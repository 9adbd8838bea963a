/*
 * Shows and hides an animated dialog through the animator's isShow flag; hiding deactivates it a
 * second later, unless showing again cancels that.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseDialog : MonoBehaviour 
{
    public Animator anim;
	
    public void PushOnScene()
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        anim.SetBool("isShow", true);
    }

    public void PopOutScene()
    {
        anim.SetBool("isShow", false);
        StartCoroutine(_WaitToDisable());
    }

    IEnumerator _WaitToDisable()
    {
        yield return new WaitForSeconds(1.0f);
        this.gameObject.SetActive(false);
    }
}
