// Stands in for the Unity engine's host side: what the player and the scene do around the scripts.
// The start (example/) and the tests drive the game through it: one Frame call runs one frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        // exceptions the scripts threw inside messages, coroutines and callbacks (Unity logs them and goes on)
        public static readonly List<Exception> Errors = new List<Exception>();

        // Debug.Log and Debug.LogWarning are not printed while Quiet is set
        public static bool Quiet;

        // Application.Quit was called
        public static bool QuitRequested { get; internal set; }

        // runs one frame of deltaTime seconds on the virtual clock, once the WWW requests in flight are answered
        public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }

        public static void Reset()
        {
            Engine.Reset();
            PlayerPrefs.Keep(null);
            PlayerPrefs.DeleteAll();
            Resources.registered.Clear();
            Input.Clear();
            QuitRequested = false;
            AndroidDevice.Reset();
            lock (Errors) Errors.Clear();
        }

        // the key is down during the next frame
        public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

        // a touch seen during the next frame
        public static void Touch(TouchPhase phase, Vector2 position)
        {
            Input.pendingTouches.Add(new Touch { fingerId = Input.pendingTouches.Count, phase = phase, position = position });
        }

        // the application goes to the background (true) or comes back (false): OnApplicationPause to every live script
        public static void Pause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }

        // a placeholder prefab asset carrying these components; no messages run on it
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            GameObject prefab = Engine.NewPlaceholder(name, null);
            foreach (Type t in components) prefab.AddComponent(t);
            return prefab;
        }

        // the clip that the trigger plays on this (prefab's) animator ends with an animation event calling the method
        // (with its argument, if any); a trigger's events run in the order they are named, a frame apart
        public static void AnimationEvent(Animator animator, string trigger, string method, object argument = null)
        {
            if (!animator.clipEndEvents.ContainsKey(trigger)) animator.clipEndEvents[trigger] = new List<KeyValuePair<string, object>>();
            animator.clipEndEvents[trigger].Add(new KeyValuePair<string, object>(method, argument));
        }

        // the showing components of this kind under root (itself included), in the hierarchy's order; none is made
        public static List<T> Showing<T>(GameObject root) where T : Component
        {
            List<Component> found = new List<Component>();
            Engine.CollectIn(root, typeof(T), false, false, found);
            return found.ConvertAll(c => (T)c);
        }

        // the device keeps its saved data (PlayerPrefs, Application.persistentDataPath) in this folder from one run to
        // the next, as a phone does: read now, written as it is set (without it, the data lives in memory)
        public static void SaveIn(string folder)
        {
            Directory.CreateDirectory(folder);
            Application.dataPath = folder;
            PlayerPrefs.Keep(Path.Combine(folder, "PlayerPrefs.txt"));
        }

        // what Resources.Load(path) returns
        public static void RegisterResource(string path, Object asset) { Resources.registered[path] = asset; }
    }
}
