/*
 * Drives an ad bubble from pointer input. The first press launches the bubble back toward its
 * parent's origin, registers it with the CrossPromotionController, requests the next ad, plays the
 * zoom and sets animator state 1, then undocks it 0.3 real seconds later. Holding steers the
 * bubble. Clicking an undocked bubble sets state 2, unregisters it, and after one real second
 * opens the bubble's url and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class AdBubbleEventHandler : MonoBehaviour {
	public string url;
	BubbleController _bubble;
    bool clicked;
    Vector3 lastPoint;
	/// <summary>
	/// Fetches the sibling BubbleController once and caches it; Unity's bool check on a destroyed
	/// component also triggers a fresh lookup.
	/// </summary>
	BubbleController bubble
	{
		get
		{
			if(!_bubble)
			{
				_bubble = GetComponent<BubbleController>();
			}
			return _bubble;
		}
	}

    void Awake()
    {
        clicked = false;
    }

    public void OnPointerUp()
    {
    }

    public void OnClick()
	{
		if(!bubble.docked)
		{			
            StartCoroutine(WaitRealSeconds(1, OpenURL));
            StartCoroutine(WaitRealSeconds(1, DestroySelf));

            bubble.GetComponent<Animator>().SetInteger("state", 2);
			bubble.popped = true;

			CrossPromotionController ctrl = FindObjectOfType<CrossPromotionController>();
			ctrl.SendBubbleClicked (bubble);

			ctrl.activeBubbles.Remove(bubble);
			ctrl.activeBubbleCount--;
			
			// Once the last active bubble is popped, the controller's background release runs.
			if(ctrl.activeBubbleCount <= 0)
			{
				ctrl.OnBackgroundRelease();
			}
		}
	}

	public void OnPointerDown()
	{
		if(!clicked)
        {
            // The launch points opposite the local offset, scaled by world scale: localPosition
            // (1,2,0) with lossyScale.x 0.5 gives (-1.8,-3.6,0).
            var velocity = -this.transform.localPosition * 3.6f * bubble.transform.lossyScale.x;
            velocity.z = 0;

            bubble.physicsObject.velocity = velocity;
            bubble._velocity = velocity;

            CrossPromotionController ctrl = FindObjectOfType<CrossPromotionController>();
			ctrl.bubbleCount ++;
			ctrl.activeBubbleCount ++;
			ctrl.activeBubbles.Add(bubble);

			ctrl.GetNextAd(1f);

			ctrl.CheckPopup();

			bubble.ZoomBubble();

            bubble.GetComponent<Animator>().SetInteger("state", 1);

            StartCoroutine(WaitRealSeconds(0.3f, GetNext));

            // Setting the flag stops a second press from counting, listing or launching the same
            // bubble again.
            clicked = true;
        }
	}

    void OpenURL()
    {
        Application.OpenURL(bubble.url);
    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }

    IEnumerator WaitRealSeconds(float seconds, System.Action callback)
    {
        float elapsedTime = 0;
        // Unscaled time keeps these delays running even when Time.timeScale is zero.
        while (elapsedTime < seconds)
        {
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    public void GetNext()
    {
		bubble._velocity = bubble.physicsObject.velocity;
        bubble.docked = false;
		Debug.Log(bubble._velocity.magnitude);
		bubble._rotate = true;
    }

	public void OnPointerHold(Vector3 worldPoint)
	{
		Vector3 dir = worldPoint;
		dir.z = bubble.transform.position.z;
		
		// Steering speed is twice the distance to the pointer, so a point 3 units away gives 6
		// units per second.
		Vector3 directionTo = (dir - bubble.transform.position) * 2f;
		directionTo.z = 0;
		
		if(bubble.docked)
		{
			bubble.physicsObject.velocity = directionTo;
		}
		else
		{
			bubble._velocity = directionTo;
		}
	}
}
