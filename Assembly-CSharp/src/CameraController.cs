using UnityEngine;

public class CameraController : MonoBehaviour {

	[SerializeField] private Vector3 _offset = new Vector3(0, 3, -6);

	private Transform _playerCar;

	public void setPlayerCar(Transform pCar) {
		_playerCar = pCar;
		init();
	}

	public void init() {
		transform.position = _playerCar.position + _offset;
	}

	void Update() {
		if (_playerCar != null) {
			transform.position = new Vector3(transform.position.x, transform.position.y, _playerCar.position.z + _offset.z);
		}
	}
}
