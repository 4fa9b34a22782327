// Stand-in for Unity's UI and scene modules (not Unity's code): only the members that the game's
// scripts call. A scene is built by what the host registered under its name in Engine.Scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Texture mainTexture;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> _listeners = new List<Action>();

            public void AddListener(Action call)
            {
                _listeners.Add(call);
            }

            public void Invoke()
            {
                _listeners.ForEach(call => call());
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine._sceneName };
        }

        /// <summary>
        /// Takes effect at the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine._nextScene = sceneName;
        }
    }
}
