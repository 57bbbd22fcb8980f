// Stands in for the Unity engine's UI and audio namespaces; it is not the engine.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Image : MonoBehaviour { }
}

namespace UnityEngine.Audio
{
    /// <summary>Only so that the namespace exists: the scripts name it but use nothing in it.</summary>
    public class AudioMixer : Object { }
}
