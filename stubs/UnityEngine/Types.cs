// Stand-in for the Unity engine (not Unity's code): the plain types, physics, sound, settings and
// platform members that the game's scripts call. What a person would see or hear is written to
// standard output, one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// Moved by its velocity each frame; no gravity and no collisions.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
    }

    public struct ContactPoint2D
    {
        public float normalImpulse;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Console.WriteLine("particle: " + name);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public static class Resources
    {
        /// <summary>
        /// The files of Resources/path beside the program, each named by its file name.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            return Directory.GetFiles(dir).Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _ints[key] = value;
        }

        public static void DeleteAll()
        {
            _ints.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
        Android,
    }

    public static class Application
    {
        /// <summary>
        /// Set by the host before it boots.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;

        public static void OpenURL(string url)
        {
            Console.WriteLine("open: " + url);
        }
    }

    public enum KeyCode
    {
        Escape,
    }

    /// <summary>
    /// The host fills Down and Up; they last one frame.
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<string> Down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public static readonly HashSet<string> Up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static bool GetKeyDown(KeyCode key)
        {
            return Down.Contains(key.ToString());
        }

        public static bool GetKeyDown(string name)
        {
            return Down.Contains(name);
        }

        public static bool GetKeyUp(string name)
        {
            return Up.Contains(name);
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// The upper bound is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return _random.Next(min, max);
        }
    }

    public enum RuntimeInitializeLoadType
    {
        BeforeSceneLoad,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
        }
    }
}
