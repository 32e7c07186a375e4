using UnityEngine;

public class ButtonEffect : MonoBehaviour {

	[SerializeField] private float _tiempoAnimacion = 0.2f;
	[SerializeField] private float _escalaPresionado = 0.9f;

	private Vector3 _escalaOriginal;

	void Awake() {
		_escalaOriginal = transform.localScale;
	}

	// Presiona el botón; devuelve los segundos que dura la animación
	public float setAnimacionBoton(bool pAnimar) {
		transform.localScale = _escalaOriginal * _escalaPresionado;
		return _tiempoAnimacion;
	}

	// Suelta el botón; devuelve los segundos que dura la animación
	public float setAnimacionBotonEnd(bool pAnimar) {
		transform.localScale = _escalaOriginal;
		return _tiempoAnimacion;
	}
}
