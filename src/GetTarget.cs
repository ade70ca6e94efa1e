/*
 * Moves, aims, reparents or retargets this object toward the GameObject held by the assigned
 * Target component, choosing one behaviour per frame from inspector flags. A timer that never
 * resets gates the one-shot teleport and the later switch to the immediately1 mode.
 */
using UnityEngine;

public class GetTarget : MonoBehaviour
{
    public Target target;
    public bool immediately;
    public bool immediately1;
    public bool Smoth;
    public bool RealisticEffect;
    public bool Half;
    public bool SlothHalf;
    public bool Nearby;
    public bool InTarget;
    public bool LockAT;

    private float timer;
    public bool AfterTime;
    public float AfterTIME = 1f;
    public bool Telport;
    public float TelportTime = 1f;
    private Vector3 oldPosition; 
    public bool InHalf;
    public float InHalfValue;
    public GameObject Effect;

    // Update is called once per frame
    void Update(){
        timer += Time.deltaTime;

        // Runs even without a target and pins the local z to InHalfValue every frame.
        if(InHalf){
            transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,InHalfValue);
        }
        if(target != null){
            // Only the first true flag in this chain acts each frame. LockAT overrides every other
            // mode, and RealisticEffect acts only when all the others are false.
            if(LockAT){
                transform.LookAt(target.target.transform);
            }else if(Telport && timer > TelportTime){
                // Cleared so the target is pushed once. For example, a local z of 2 becomes 14.5.
                Telport = false;
                oldPosition = target.target.transform.localPosition;
                target.target.transform.localPosition = new Vector3(oldPosition.x , oldPosition.y ,oldPosition.z + 12.5f);
            }else if(immediately){
                transform.position = target.target.transform.position;
            }else if(immediately1){
                // Lerp with 0.7 covers 70% of the remaining gap each frame. From 10 units away, 3
                // remain after one frame.
                transform.position = Vector3.Lerp(transform.position,target.target.transform.position,0.7f);
                transform.localPosition = new Vector3(transform.localPosition.x,1,transform.localPosition.z);
            }else if(InTarget){
                // Cleared so the reparenting happens only once.
                InTarget = false;
                oldPosition = transform.localPosition;
                transform.parent = target.target.transform;
            }else if(Nearby){
                transform.position = new Vector3(target.target.transform.position.x + 3,0,target.target.transform.position.z);
            }else if(Half){
                transform.position = Vector3.Lerp(transform.position,target.target.transform.position,0.7f);
                transform.localPosition = new Vector3(transform.localPosition.x,2,transform.localPosition.z);
            }else if(Smoth){
                transform.position = Vector3.Lerp(transform.position,target.target.transform.position,0.7f);
            }else if(RealisticEffect){
                // OnEnable is called directly so the effect picks up the new target, and this
                // repeats every frame while this mode is chosen.
                Effect.GetComponent<EffectSettings>().Target = target.target;
                Effect.GetComponent<EffectSettings>().OnEnable();
            }

            // Turns on immediately1 once timer reaches AfterTIME. It only takes effect while no
            // earlier flag in the chain is true.
            if(AfterTime && timer >= AfterTIME){
                immediately1 = true;
            }
        }
    }
}
