// Stands in for the Unity engine's sprites, animator, sound and editor attributes; it is not the
// engine: nothing is drawn and no sound is heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool flipX;
        public int sortingOrder;

        /// <summary>The sprite's size times the object's scale, centred on the object.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.Scale(sprite?.bounds.size ?? new Vector3(0, 0), transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }
    }

    /// <summary>
    /// Keeps its parameters, and stands for the clips: each trigger can name animation-event
    /// functions, sent to the object's scripts on the frame's animation step.
    /// </summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, string[]> events = new Dictionary<string, string[]>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name))
                triggers.Add(name);
        }

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;

        internal void PlayEvents()
        {
            List<string> fired = triggers.ToList();
            triggers.Clear();
            foreach (string trigger in fired)
                foreach (string function in events.GetValueOrDefault(trigger, new string[0]))
                    gameObject.SendMessage(function);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        /// <summary>Prints the clip's name: there is no sound device.</summary>
        public void Play() => Console.WriteLine($"sound: {clip.name}");
    }

    /// <summary>Editor drawing: nothing to do here.</summary>
    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class SerializeField : Attribute { }

    public class ExecuteInEditMode : Attribute { }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
