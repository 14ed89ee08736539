// Stand-in for Unity's engine (UnityEngine): Engine is the host's side of it (scene reset, build mode, frames).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// What Unity's player loop does, driven by the host: NewScene, then build the scene in code,
    /// EndBuild (Awake/OnEnable), then Step/Run frames of 1/60 s.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static bool anyDestroyed;

        /// <summary>Every exception a message, coroutine or timer threw since NewScene (each was printed).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Raised by NewScene once the old scene is gone: other stand-ins reset their state here.</summary>
        public static event Action SceneReset;

        /// <summary>Raised once a frame, after LateUpdate.</summary>
        public static event Action FrameEnd;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Between NewScene and EndBuild: objects and components get no messages yet.</summary>
        internal static bool Building { get; private set; }

        /// <summary>Inside Step: Destroy waits for the end of the frame.</summary>
        internal static bool InFrame { get; private set; }

        /// <summary>GAME_DATA, else ~/.game-data; created when asked for.</summary>
        public static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>Destroys the old scene, resets time, input, random and prefs, then enters build mode.</summary>
        public static void NewScene()
        {
            InFrame = false;
            Building = false;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.enableSent) continue;
                b.enableSent = false;
                Lifecycle.Send(b, Message.OnDisable);
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.awoken) Lifecycle.Send(b, Message.OnDestroy);
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            pendingDestroy.Clear();
            Scheduler.Clear();
            Physics.Clear();

            Time.Reset();
            Input.Reset();
            string seed = Environment.GetEnvironmentVariable("GAME_SEED");
            Random.InitState(int.TryParse(seed, out int value) ? value : 1);
            PlayerPrefs.Reload();
            QuitRequested = false;
            Exceptions.Clear();
            Raise(SceneReset);
            Building = true;
        }

        /// <summary>Leaves build mode: Awake then OnEnable for the behaviours on active objects, in creation order.</summary>
        public static void EndBuild()
        {
            Building = false;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b) Lifecycle.AwakeAndEnable(b);
            }
        }

        /// <summary>One frame: Start, triggers, Update, coroutines and timers, LateUpdate, FrameEnd, then destroys.</summary>
        public static void Step()
        {
            if (Building) EndBuild();
            InFrame = true;
            Time.NextFrame();

            for (int i = 0; i < behaviours.Count; i++)     // grows as Start creates objects: they start too
            {
                MonoBehaviour b = behaviours[i];
                if (b.started || !b.awoken || !Runs(b)) continue;
                b.started = true;
                Lifecycle.Send(b, Message.Start);
            }

            Physics.Step();

            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && Lifecycle.Has(b, Message.Update) && Runs(b)) Lifecycle.Send(b, Message.Update);
            }

            Scheduler.Step();

            count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && Lifecycle.Has(b, Message.LateUpdate) && Runs(b)) Lifecycle.Send(b, Message.LateUpdate);
            }

            Raise(FrameEnd);
            Input.EndFrame();
            InFrame = false;

            Object[] doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object obj in doomed) Lifecycle.DestroyNow(obj);
            if (anyDestroyed) Compact();
        }

        /// <summary>Steps until that much game time has passed (60 frames a second).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++) Step();
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void SendToActive(Message message, object argument)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Lifecycle.Send(b, message, argument);
        }

        static void Raise(Action handlers)
        {
            if (handlers == null) return;
            foreach (Action handler in handlers.GetInvocationList())
            {
                try { handler(); }
                catch (Exception e) { Report(e); }
            }
        }

        /// <summary>Prints an exception as one error line, as Unity's console would, and keeps it.</summary>
        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            string where = e.TargetSite != null ? $" (in {e.TargetSite.DeclaringType?.Name}.{e.TargetSite.Name})" : "";
            string message = e.Message.Replace("\r", "").Replace('\n', ' ');
            Console.Out.WriteLine($"Error: {e.GetType().Name}: {message}{where}");
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour b) behaviours.Add(b);
            else if (component is Collider c) colliders.Add(c);
        }

        internal static IReadOnlyList<GameObject> Objects => objects;

        internal static void QueueDestroy(Object obj) => pendingDestroy.Add(obj);

        internal static void ObjectsDestroyed() => anyDestroyed = true;

        static void Compact()
        {
            anyDestroyed = false;
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }
    }
}
