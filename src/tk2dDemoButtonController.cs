/*
 * Spins the object about its vertical axis at the speed set by SpinLeft, SpinRight or
 * StopSpinning. Update applies that speed each frame, scaled by frame time.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoButtonController")]
public class tk2dDemoButtonController : MonoBehaviour {
	float spinSpeed;
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.up, spinSpeed * Time.deltaTime);
	}
	
	void SpinLeft() {
		spinSpeed = 4.0f;
	}
	
	void SpinRight() {
		spinSpeed = -4.0f;
	}
	
	void StopSpinning() {
		spinSpeed = 0.0f;
	}
}
