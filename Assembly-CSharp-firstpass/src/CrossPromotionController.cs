/*
 * Shows cross-promotion ads as sprite bubbles parented to this object. A delayed DockBubble
 * creates at most one docked bubble at _dockPosition, using the next ready ad from
 * CrossPromotionManager. The background follows activeBubbleCount, and clicks are recorded through
 * IxviRo.SaveEvent with the bubble url as both action and label.
 */
using UnityEngine;
using System.Collections.Generic;
using AlbeTix.IxviRo;
using AlbeTix.IxviRo.CrossPromotion;

public class CrossPromotionController : MonoBehaviour {
	[SerializeField] private GameObject _bubblePrefab;
	[SerializeField] private GameObject _background;
	[SerializeField] private Vector3 _dockPosition;

	public int bubbleCount;
	public int activeBubbleCount;
	public List<BubbleController> activeBubbles = new List<BubbleController>();

	private BubbleController _dockedBubble;

	void Start()
	{
		GetNextAd(0f);
	}

	public void GetNextAd(float delay)
	{
		// Invoke finds DockBubble by its name string, so the two must keep matching.
		Invoke("DockBubble", delay);
	}

	void DockBubble()
	{
		// A new bubble is made only once the current one has left the dock; with no ready ad,
		// nothing happens.
		if (_dockedBubble != null && _dockedBubble.docked)
		{
			return;
		}
		CrossPromotionAd ad = CrossPromotionManager.GetInstance() != null ? CrossPromotionManager.GetInstance().GetAd() : null;
		if (ad == null)
		{
			return;
		}
		GameObject bubble = (GameObject)Instantiate(_bubblePrefab, transform.position, Quaternion.identity);
		bubble.transform.parent = transform;
		bubble.transform.localPosition = _dockPosition;
		bubble.GetComponent<SpriteRenderer>().sprite = ad.sprite;
		_dockedBubble = bubble.GetComponent<BubbleController>();
		_dockedBubble.url = ad.OnTouched();
		_dockedBubble.docked = true;
	}

	public void CheckPopup()
	{
		_background.SetActive(activeBubbleCount > 0);
	}

	public void OnBackgroundRelease()
	{
		_background.SetActive(false);
	}

	public void SendBubbleClicked(BubbleController bubble)
	{
		IxviRo.GetInstance().SaveEvent("CrossPromotion", "BubbleClicked", bubble.url, bubble.url);
	}
}
