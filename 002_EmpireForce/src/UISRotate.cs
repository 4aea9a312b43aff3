/*
 * Spins the object about its z axis by m_Speed degrees per second, using the smoothed frame time.
 */
using UnityEngine;

public class UISRotate : MonoBehaviour {
	public float				m_Speed;
	
	private Transform			m_Transform;
	
	public void Start() {
		m_Transform = transform;
	}
	
	public void Update() {
		m_Transform.Rotate(0,0,m_Speed*Time.smoothDeltaTime);
	}
}
