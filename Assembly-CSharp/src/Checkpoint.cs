using UnityEngine;

public class Checkpoint : MonoBehaviour {
}
