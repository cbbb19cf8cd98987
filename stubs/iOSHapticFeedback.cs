// Stand-in for the iOS haptic feedback plug-in, which drives a device that isn't here: it says
// that haptics are supported and writes each tap as a line.
using UnityEngine;

public class iOSHapticFeedback
{
    public enum iOSFeedbackType { ImpactLight }

    public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

    public bool IsSupported() => true;

    public void Trigger(iOSFeedbackType feedbackType) => Debug.Log("haptic: " + feedbackType);
}
