/*
 * Moves the bubble by _velocity each frame until it is docked, and while _rotate is set turns it
 * 90 degrees per second about z; each ZoomBubble call multiplies its scale by 1.5.
 */
using UnityEngine;

public class BubbleController : MonoBehaviour {
	public bool docked;
	public bool popped;
	public Rigidbody physicsObject;
	public Vector3 _velocity;
	public bool _rotate;
	public string url;

	void Awake()
	{
		physicsObject = GetComponent<Rigidbody>();
	}

	void Update()
	{
		if (!docked)
		{
			transform.position += _velocity * Time.deltaTime;
		}
		if (_rotate)
		{
			Vector3 rotation = transform.rotation.eulerAngles;
			rotation.z += 90 * Time.deltaTime;
			transform.rotation = Quaternion.Euler(rotation);
		}
	}

	public void ZoomBubble()
	{
		transform.localScale = transform.localScale * 1.5f;
	}
}
