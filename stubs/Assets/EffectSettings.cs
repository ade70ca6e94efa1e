// Stand-in for the effect pack's settings component (not the asset): OnEnable aims the effect at
// its Target.
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
    public GameObject Target;

    public void OnEnable()
    {
        if (Target != null) transform.LookAt(Target.transform);
    }
}
