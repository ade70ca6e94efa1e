/*
 * While effect is set, each frame moves this object 90% of the remaining way toward a target. That
 * target is the linked explosionCircuit's Target when one is linked, and otherwise its own Target;
 * with Zero also set, the object jumps straight onto the linked Target.
 */
using UnityEngine;

public class ExplosionCircuit : MonoBehaviour {
	public GameObject Target;
	public ExplosionCircuit explosionCircuit;
	public bool effect,Zero;
	void Start () {
		
	}
	void Update () {
		
		if(effect == true && Zero == false && explosionCircuit != null)
			transform.position = Vector3.Lerp(transform.position,explosionCircuit.Target.transform.position,0.9f);
		else if(effect == true && Zero == false && explosionCircuit == null && Target != null)
			transform.position = Vector3.Lerp(transform.position,Target.transform.position,0.9f);
		else if(effect == true && Zero == true)
			transform.position = Vector3.Lerp(transform.position,explosionCircuit.Target.transform.position,1f);




	}
}
