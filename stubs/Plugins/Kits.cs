// Stand-ins for the FPS controller kit (FPSPlayer, FPSRigidBodyWalker, CameraControl,
// WeaponBehavior: plain holders of the fields the scripts read), the touch-joystick kit (ETCInput)
// and Unity's standard assets (CrossPlatformInputManager, MotionBlur).
using UnityEngine;

public class Ironsights
{
    public bool reloading;
}

public class FPSPlayer : MonoBehaviour
{
    public bool restarting;
    public Ironsights IronsightsComponent = new Ironsights();
}

public class FPSRigidBodyWalker : MonoBehaviour
{
    public bool sprintActive;
}

public class CameraControl : MonoBehaviour { }

public class WeaponBehavior : MonoBehaviour { }

public static class ETCInput
{
    public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButton(string name) { return Input.GetButton(name); }
        public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour { }
}
