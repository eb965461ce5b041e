// Stands in for the 2D toolkit camera: its resolution override's scale mode.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraResolutionOverride CurrentResolutionOverride { get; } = new tk2dCameraResolutionOverride();
}

public class tk2dCameraResolutionOverride
{
    public enum AutoScaleMode { FitWidth }
    public AutoScaleMode autoScaleMode;
}
