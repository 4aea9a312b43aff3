/*
 * Launches fireballs in endless waves. Start pairs each ball with a fire point by index and starts
 * the Fire coroutine. Each wave shuffles the point order, then for each ball in turn freezes it
 * and stops its particles, waits a frame, moves it to its shuffled point, waits a random delay and
 * pushes it along the point's forward.
 */
using System.Collections;
using UnityEngine;
using EmpireForce;

public class FireballManager : MonoBehaviour {
	public Transform[]	firePoints;
	public Rigidbody[]	fireballs;
	public float		force;
	public float		interval;
	public Vector2		delayRange;
	
	private bool		mInitialized;
	private int[]		mIndexArray;
	
	
	// Use this for initialization
	void Start () {
		// Unequal lengths stop setup here, so Fire never starts.
		mInitialized = (firePoints.Length == fireballs.Length);
		
		if( !mInitialized ) {
			Debug.LogError("Point count not equals to ball count!");
			return;
		}
		
		int c = firePoints.Length;

		mIndexArray = new int[c];
		for(int i = 0; i < c; ++i) {
			mIndexArray[i] = i;
		}
		
		StartCoroutine( Fire() );
	}
	
	IEnumerator Fire() {
		while(true) {
			yield return new WaitForSeconds(interval);
			
			Shuffle();
			
			for(int i = 0; i < fireballs.Length; ++i) {
				Rigidbody rb = fireballs[i];
				rb.isKinematic = true;
				
				ParticleSystem ps = rb.GetComponentInChildren<ParticleSystem>();
				ps.enableEmission = false;
				
				yield return null;
				
				int index = mIndexArray[i];
				
				Transform point = firePoints[index];
				
				rb.transform.position = point.position;
				rb.isKinematic = false;
				
				float delay = Random.Range(delayRange.x, delayRange.y);
				yield return new WaitForSeconds(delay);
				
				rb.AddForce(point.forward*force, ForceMode.Force);
				ps.enableEmission = true;
			}
		}
	}
	
	void Shuffle() {	
		for(int i = 0, l = mIndexArray.Length; i != l; ++i) {
			// Takes the entry at rIndex and shifts the run before it up by one, so the array stays
			// a permutation; e.g. [0,1,2] with i=0 and rIndex=2 becomes [2,0,1].
			int rIndex = Random.Range(i,l);
			int temp = mIndexArray[rIndex];
			for(int j = rIndex; j > i; --j) {
				mIndexArray[j] = mIndexArray[j-1];
			}
			mIndexArray[i] = temp;
		}
	}
}
