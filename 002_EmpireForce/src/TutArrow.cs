using UnityEngine;

public class TutArrow : MonoBehaviour {
	private UIWidget		m_ArrowWidget;

	void Start () {
		m_ArrowWidget = GetComponent<UIWidget>();
	}

	// It's weird that the arrow might not show after disabling, so let it always UpdateGeometry.
	void Update () {
		m_ArrowWidget.MarkAsChangedLite();
	}
}
