// Stand-in for the extended slider asset (not the asset): a plain slider.
using UnityEngine.UI;

public class UISliderExtended : Slider
{
}
