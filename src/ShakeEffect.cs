/*
 * Jitters the object around its rest position until intensity decays to zero, then restores it and
 * disables itself.
 */
using UnityEngine;

public class ShakeEffect : MonoBehaviour
{


	bool shaking = false;

	public float intensity;

	public float decay;
	
	private Vector3 startPosition;
	
	public void StartShaking (float intensity, float decay){
		if(!shaking){
			shaking = true;
			this.decay = decay;
			this.intensity = intensity;
			
			this.startPosition = gameObject.transform.position;
			
			enabled = true;
		}else{
			// A call while already shaking only refreshes intensity and decay and keeps the first
			// rest position.
			this.decay = decay;
			this.intensity = intensity;

		}
	}	

	public void StopShaking (){
		intensity = 0;
	}	
	
	
	void Update(){
		if(intensity>0){
			Vector3 pos = startPosition + Random.insideUnitSphere*intensity;

			gameObject.transform.position = new Vector3(pos.x,pos.y,0);

			// With intensity 0.1 and decay 0.2, the shake lasts about half a second.
			intensity -= decay*Time.deltaTime;
		}else{

			gameObject.transform.position = startPosition;
			shaking = false;
			enabled = false;
		}
	}

}
