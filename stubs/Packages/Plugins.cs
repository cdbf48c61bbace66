// Stand-ins for the visual and device plug-ins the scripts call: Nice Vibrations (haptics),
// 3D-in-UI objects, Dynamic Fog, Gamestrap shadows, Beautify and the smooth transform
// constraint. They hold the values the scripts set; nothing is drawn and nothing vibrates.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact }

    public static class MMVibrationManager
    {
        public static bool canVibrate = true;

        public static void Haptic(HapticTypes type) { }
    }
}

namespace UI.ThreeDimensional
{
    public class UIObject3D : MonoBehaviour { }

    public class UIObject3DImage : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RotateUIObject3D : MonoBehaviour { }
}

namespace DynamicFogAndMist
{
    public class DynamicFogManager : Behaviour
    {
        public Color color = Color.white;
        public Color appliedColor { get; private set; }

        public void UpdateMaterialProperties() { appliedColor = color; }
    }
}

namespace Gamestrap
{
    public class ShadowEffect : MonoBehaviour
    {
        public Color effectColor = Color.black;
    }
}

namespace BeautifyEffect
{
    public class Beautify : Behaviour { }
}

namespace PathologicalGames
{
    public class SmoothTransformConstraint : MonoBehaviour
    {
        public float positionSpeed;
    }
}

namespace Facebook.Unity
{
    /// <summary>Named in a using directive only.</summary>
    public static class FB { }
}
