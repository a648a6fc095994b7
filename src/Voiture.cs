/*
 * Controls the player car. Input comes from screen touches, or from keyboard axes when no finger
 * is down, and is turned into torque, brake and steering on the wheel colliders. Checkpoints named
 * cp_1, cp_2, and so on must be crossed in order. The first missing number ends a lap, and after
 * the last lap the car switches to a coasting update. Triggers also fire named effects and mine
 * explosions, and each frame the car's progress is reported to Race.
 */
using UnityEngine;

public class Voiture : MonoBehaviour {
	
	public int Torque;
	public int Steer;
	public int BrakeTorque;
	
	public AudioClip boumAudioClip;
	
	public Light stop_1;
	public Light stop_2;
	public Light arriere;
	
	public WheelCollider FrontLeftWheel;
	public WheelCollider FrontRightWheel;
	public WheelCollider BackLeftWheel;
	public WheelCollider BackRightWheel;
	
	public Camera currentCamera;
	
	public bool feux;
	private bool brake = false;
	
	private bool finishedState = false;
	private float finishedTime;
	
	delegate void UpdateMethod();
	/// <summary>
	/// Set to normalUpdate in Start and to finishedUpdate in finished(); Update calls whichever is
	/// current.
	/// </summary>
	private UpdateMethod updateMethod;
	
	public GameObject target;
	
	public GameObject Arrow;
	
	private int nextCPId = 1;
	private GameObject nextCP;
	
	private int lapCount = 1;
	
	public GameObject terrain;
	
	// Use this for initialization
	void Start () {
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Vector3 com = rigidbody.centerOfMass;
		// Lowers the centre of mass 1.5 units below the body origin.
		com.y = -1.5f;
		rigidbody.centerOfMass = com;
		
		updateMethod = normalUpdate;
		
		
		
		// Only cp_1's optional particle systems and lights are switched on here. Any child among
		// ps1, ps2, pl1 and pl2 may be absent.
		nextCP = GameObject.Find("cp_1");
		
		if(nextCP.transform.Find("ps1")!=null){
			nextCP.transform.Find("ps1").particleSystem.Play();
		}
		if(nextCP.transform.Find("ps2")!=null){
			nextCP.transform.Find("ps2").particleSystem.Play();
		}
		if(nextCP.transform.Find("pl1")!=null){
			nextCP.transform.Find("pl1").light.enabled = true;
		}
		if(nextCP.transform.Find("pl2")!=null){
			nextCP.transform.Find("pl2").light.enabled = true;
		}
		
	}
	
	private void finished(){
		finishedState = true;
		finishedTime = Time.timeSinceLevelLoad;
		terrain.SendMessage("finished");
		// Switching away from normalUpdate matters because nextCP is null from here on, and
		// normalUpdate reads its position.
		updateMethod = finishedUpdate;
		Object.Destroy(Arrow);
		Arrow = null;
	}
	
	public void OnTriggerEnter(Collider other){
		if(nextCP != null && other.name.StartsWith("cp_")){
			if(other == nextCP.collider){
				terrain.SendMessage("CheckPointPassed");
				
				nextCPId ++;
				nextCP = GameObject.Find("cp_"+nextCPId);
				// Example with cp_1 to cp_3 and 2 laps: after the first cp_3, lapCount becomes 2,
				// which broadcasts "lastlap" and restarts at cp_1. After the second cp_3 it
				// becomes 3, and the race finishes.
				if(nextCP == null){
					lapCount ++;
					if(lapCount > Race.getLapsNumber()){
						finished();
					}else{
						if(lapCount == Race.getLapsNumber()){
							terrain.BroadcastMessage("lastlap");
						}
						nextCP = GameObject.Find("cp_1");
						nextCPId = 1;
					}
				}
			}
		}else if(other.name.StartsWith("t_prtcl_")){
			// "t_prtcl_" is 8 characters long, so t_prtcl_x looks up prtcl_x. Each effect has its
			// own try block, so a missing component does not skip the others.
			GameObject g = GameObject.Find("prtcl_"+other.name.Substring(8));
			try{
				g.particleSystem.Play();
			}catch{}
			try{
				g.particleEmitter.Emit();
			}catch{}
			try{
				g.audio.Play();
			}catch{}
			// Removing the trigger makes each effect fire only once.
			Object.Destroy(other.gameObject);
		}else if(other.name.StartsWith("mine")){
			// The explosion centres on the mine with a radius of 100.
			rigidbody.AddExplosionForce(999999f, other.transform.position, 100f);
			other.particleSystem.Play();
			audio.PlayOneShot(other.audio.clip);
			
			Object.Destroy(other.gameObject, 0.5f);
			
		}
	}
	
	// Update is called once per frame
	void Update () {
		updateMethod();
	}
	
	private void finishedUpdate(){
			FrontRightWheel.motorTorque = FrontLeftWheel.motorTorque = 0;
			FrontRightWheel.steerAngle = FrontLeftWheel.steerAngle = 0;
			arriere.intensity = 0.2f;
			stop_1.intensity = stop_2.intensity = 0.4f;
			handleAudio();
			handleCamera();
	}
	
	private void handleAudio(){
			float pitch = (Mathf.Abs(FrontLeftWheel.rpm + FrontRightWheel.rpm)/2.0f)/2500.0f +1.0f;
			if(pitch > 2.0f) pitch = 2;
			audio.pitch = pitch * 1.7f;
	}
	
	public void OnCollisionEnter(Collision collision){
		if(collision.rigidbody != null){
			Vector3 vect = collision.relativeVelocity;
			

			if(vect.magnitude > 10){
				// Only impacts with a relative speed above 10 make a sound. A speed of 30 plays at
				// volume 0.3.
				audio.PlayOneShot(boumAudioClip, collision.relativeVelocity.magnitude / 100);
			}
		}
	}
	
	private void handleCamera(){
			// Example: speed 15 gives 40 + 225/75 = 43 degrees. It caps at 100 from a speed of
			// about 21.2.
			float fov = 40.0f + rigidbody.velocity.sqrMagnitude / 75;
			if(fov > 100) fov = 100;
			currentCamera.fieldOfView = fov;
	}
	
	void normalUpdate(){
			
			float leftScreen = Screen.width/5.0f;
			
			float rightScreen = Screen.height/3.0f;
			
			float steerAxis = 0.0f;
			float motorAxis = 0.0f;
			
			
			
			foreach(Touch t in Input.touches){
				if(t.position.x <= leftScreen*2){
					// Touches in the left two-fifths steer. With leftScreen 200, x=200 gives 0,
					// x=300 gives 1 and x=100 gives -1.
					steerAxis = Mathf.Min(1.0f, Mathf.Max(-1.0f, (t.position.x - leftScreen)/leftScreen*2.0f));
				}
				if(t.position.x > leftScreen*4){
					// Touches in the right fifth drive according to height. The value is 0 at a
					// third of the screen height, 1 from about 42% upward and -1 at 25% or below.
					motorAxis = Mathf.Min(1.0f, Mathf.Max(-1.0f, (((rightScreen - (Screen.height - t.position.y))*-2/rightScreen) - 2.0f)*-2.0f));
				}
			}
			// The keyboard axes are used only when no touch is present. Horizontal is negated to
			// match the touch sign.
			if(Input.touchCount == 0){
				motorAxis = Input.GetAxis("Vertical");
				steerAxis = -Input.GetAxis("Horizontal");
			}
			
			float corrector = Mathf.Abs(FrontLeftWheel.rpm + FrontRightWheel.rpm) /2;
			
			if(corrector > 1000){
				// Torque shrinks at speed: an average of 2000 rpm gives 2000/500+1 = 5, so a fifth
				// of the torque.
				corrector = corrector/500+1;
			}else{
				corrector = 1;
			}
			float finalTorque = Torque/corrector * motorAxis;
			
			FrontRightWheel.motorTorque = FrontLeftWheel.motorTorque = finalTorque;
			
			// Input opposing the wheel's spin applies the rear brakes. The flag ensures they are
			// released once, not cleared every frame.
			if(motorAxis * FrontLeftWheel.rpm < 0){
				BackLeftWheel.brakeTorque = 
					BackRightWheel.brakeTorque = BrakeTorque;
				brake = true;
			}
			else if(brake) {
				BackLeftWheel.brakeTorque = 0;
				BackRightWheel.brakeTorque = 0;
				brake = false;
			}
			
			FrontRightWheel.steerAngle = FrontLeftWheel.steerAngle = Steer*steerAxis;
			
			if(motorAxis<0){
				arriere.intensity = 1;
			}else{
				arriere.intensity = 0.2f;
			}
			if(brake){
				stop_1.intensity = stop_2.intensity = 1f;
			}else{
				stop_1.intensity = stop_2.intensity = 0.4f;				
			}
			
			handleAudio();
			handleCamera();
			// Reports the next checkpoint number, the distance to it, the finish state and time,
			// and the lap.
			Race.refreshPosition(0, nextCPId , Vector3.Distance(this.transform.position, nextCP.transform.position), finishedState, finishedTime, lapCount);
			
		}
}
