/*
 * Scrolls the main texture each frame, adding offset per second to a running total on the
 * renderer's own material instance.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour {

	public Vector2		offset;
	
	private Material	mMat;
	private Vector2		mOffset;
	
	void Start () {
		mMat = GetComponent<Renderer>().material;
	}
	
	void Update () {
		
		if(mMat == null) return;
		
		mOffset += Time.deltaTime * offset;
		mMat.SetTextureOffset("_MainTex", mOffset);
	}
}
