using UnityEngine;

public class RoadSpawner : MonoBehaviour {
	public Transform FrontLimit;
}
