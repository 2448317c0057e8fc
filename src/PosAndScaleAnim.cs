/*
 * Sets uniform local scale each frame from a damped float, started at 1 with damping .25 and
 * velocity 25.
 */
using UnityEngine;
using Framework;

public class PosAndScaleAnim : MonoBehaviour {
	
	[HideInInspector]
	public DampedFloat scale;
	
	float frame = 0f;
	
	void Start () {
		scale.ForceImediateValue(1f);
		scale.Damping = .25f;
		scale.Velocity = 25f;
	}
	void Update () {
		
		scale.ApplyDamping();
		Scale();
	}
	
	void Scale(){
		frame += Time.deltaTime * Time.timeScale;
		transform.localScale = Vector3.one * scale.Value;
	}		
	
}
