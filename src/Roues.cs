/*
 * Drives the slip particles and tyre sound for one wheel. Each frame it reads its WheelCollider's
 * ground contact and uses lower thresholds and louder sound while that wheel brakes.
 */
using UnityEngine;

public class Roues : MonoBehaviour {
	
	public WheelCollider CorrespondingCollider;
	
	public GameObject SlipPrefab;
	
	public float Treshold = 2.0f;
	public float BrakeTreshold = 0.01f;
	
	// Update is called once per frame
	void Update () {

		WheelHit hit;
		
		// If the wheel is off the ground, hit keeps default values, so the slip reads as zero.
		CorrespondingCollider.GetGroundHit(out hit);
		
		// A braking wheel emits particles at far less slip: 0.01 instead of 2.
		float tr = Treshold;
		if(CorrespondingCollider.brakeTorque > 0){
			tr = BrakeTreshold;	
		}
		
		if(Mathf.Abs(hit.sidewaysSlip) > tr)
		{
			if (!particleSystem.isPlaying)
				particleSystem.Play();
			
		}
		else if (particleSystem.isPlaying)
			particleSystem.Stop();
		
		float pitch = Mathf.Abs( CorrespondingCollider.rpm / 10000.0f);
		// Example: rpm 5000 gives pitch 0.5, and with slip 0.4 the volume is 1.5 × 0.4 = 0.6.
		// While braking these become 0.75 and 1.8.
		float volume = Mathf.Abs( CorrespondingCollider.rpm / 10000.0f + 1) * Mathf.Abs( hit.sidewaysSlip);
		if(CorrespondingCollider.brakeTorque > 0){
			pitch *= 1.5f;
			volume *= 3;
		}
		if(pitch > 1.0f) pitch = 1;
		if(volume > 1.0f) volume = 1;
		// Volume is clamped before dividing, so it never exceeds 0.2. The 1.8 from the braking
		// example becomes 0.2.
		volume /= 5;
		audio.volume = volume;
		audio.pitch = pitch;
	}	

}
