/*
 * Scrolls a horizontal page list with swipes: while a swipe is active the list follows the finger,
 * and on release a quick flick or a drag past half a page picks the neighbouring page. GoToPage
 * clamps the page and sets the target x, and Update eases the list toward that target whenever no
 * swipe is in progress.
 */
using UnityEngine;

public class BattleList : MonoBehaviour
{
    /// <summary>
    /// Width of one page in local x units; page n sits at x = (n - 1) * -750.
    /// </summary>
    public const int threshold = 750;

    public int CurrentPage { get; set; }
    public int TotalPage = 2;

    private bool isSwipe = false;
    private float targetX;

    private void OnEnable()
    {
        EasyTouch.On_SwipeStart += On_SwipeStart;
        EasyTouch.On_Swipe += On_Swipe;

        EasyTouch.On_SwipeEnd += On_SwipeEnd;

        // Starts at page 1, and the list eases back to it.
        GoToPage(1);
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }
    void OnDestroy()
    {
        UnsubscribeEvent();
    }
    void UnsubscribeEvent()
    {
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
    }

    // Use this for initialization
    void Start ()
    {
        
	}

    void On_SwipeStart(Gesture gesture)
    {
        isSwipe = true;
    }

    void On_Swipe(Gesture gesture)
    {
        if (gesture.swipe == EasyTouch.SwipeType.Left || gesture.swipe == EasyTouch.SwipeType.Right)
            this.transform.Translate(new Vector3(gesture.swipeVector.x, 0, 0));
    }

    void On_SwipeEnd(Gesture gesture)
    {
        Debug.Log(gesture.actionTime);
        // A flick lasts at most 0.2 seconds with a swipe length of at least 90; a left flick goes
        // to the next page and a right flick to the previous one.
        if (gesture.actionTime <= 0.2f && gesture.swipeLength >= 90)
        {
            if (gesture.swipe == EasyTouch.SwipeType.Left)
            {
                this.GoToPage(CurrentPage + 1);
            }
            else if (gesture.swipe == EasyTouch.SwipeType.Right)
            {
                this.GoToPage(CurrentPage - 1);
            }
        }
        else
        {
            // Otherwise the drag distance decides: with threshold/2 = 375, a list on page 1
            // (targetX 0) released at x = -400 moves to page 2, while one released at -300 stays
            // and eases back.
            if (this.transform.localPosition.x < targetX)
            {
                if(Mathf.Abs(targetX - this.transform.localPosition.x) >= threshold/2)
                {
                    this.GoToPage(CurrentPage + 1);
                    
                }
            }
            else if (this.transform.localPosition.x > targetX)
            {
                if (Mathf.Abs(this.transform.localPosition.x - targetX) >= threshold/2)
                {
                    this.GoToPage(CurrentPage - 1);
                }
            }
        }
        
        
        isSwipe = false;
    }

    public void GoToPage(int page)
    {
        if (page <= 0)
        {
            CurrentPage = 1;
        }
        else if (page > TotalPage)
        {
            CurrentPage = TotalPage;
        }
        else
        {
            this.CurrentPage = page;
        }

        // Example: page 2 gives targetX = -750; pages out of range have already been clamped to
        // 1..TotalPage.
        targetX = (CurrentPage - 1) * -threshold;
    }

    void Update()
    {
        // Easing is skipped during a swipe so it does not fight the finger-driven translation.
        if (isSwipe)
        {
            return;
        }

        float v = 0;
        float retX = Mathf.SmoothDamp(this.transform.localPosition.x, targetX, ref v, 0.05f);
        this.transform.localPosition = new Vector3(retX, this.transform.localPosition.y, this.transform.localPosition.z);
    }
}
