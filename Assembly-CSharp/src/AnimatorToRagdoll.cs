using UnityEngine;

public class AnimatorToRagdoll : MonoBehaviour {

	[SerializeField] private Transform _mano;

	private bool _sentado;

	public void setSitDown(ePlayerCarType pType) {
		GetComponent<Animator>().SetInteger("moto", (int)pType);
		_sentado = true;
	}

	public Vector3 getManoPoint() {
		return _mano.position;
	}

	public bool IsAnimationFinsh() {
		return _sentado;
	}
}
