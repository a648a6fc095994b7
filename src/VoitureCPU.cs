using UnityEngine;

/// <summary>
/// Drives a CPU car straight from checkpoint to checkpoint at its speed, and reports its
/// progress in the ranking slot of its id (1 to 3), as Voiture does for the player in slot 0.
/// </summary>
public class VoitureCPU : MonoBehaviour {
	
	public int id;
	public float speed;
	
	private int nextCPId = 1;
	private GameObject nextCP;
	
	private int lapCount = 1;
	
	private bool finishedState = false;
	private float finishedTime;
	
	void Start () {
		nextCP = GameObject.Find("cp_1");
	}
	
	void Update () {
		if(!finishedState){
			float distance = Vector3.Distance(transform.position, nextCP.transform.position);
			float step = speed * Time.deltaTime;
			if(step < distance){
				transform.position = Vector3.Lerp(transform.position, nextCP.transform.position, step / distance);
			}else{
				// The checkpoint is reached. As in Voiture, the first missing number ends the lap.
				transform.position = nextCP.transform.position;
				nextCPId ++;
				nextCP = GameObject.Find("cp_"+nextCPId);
				if(nextCP == null){
					lapCount ++;
					if(lapCount > Race.getLapsNumber()){
						finishedState = true;
						finishedTime = Time.timeSinceLevelLoad;
					}
					nextCP = GameObject.Find("cp_1");
					nextCPId = 1;
				}
			}
		}
		Race.refreshPosition(id, nextCPId, Vector3.Distance(transform.position, nextCP.transform.position), finishedState, finishedTime, lapCount);
	}
}
