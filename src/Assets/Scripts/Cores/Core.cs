using System;
using System.Collections.Generic;
using Assets.Scripts.Cores.Commands;
using UnityEngine;

namespace Assets.Scripts.Cores
{
    /// <summary>
    /// Service locator of the game: presenters found in the scene, plain singletons, the current
    /// scene presenter, and the command queue that a persistent processor runs once per frame.
    /// </summary>
    public static class Core
    {
        public static Scenes.ScenePresenter ScenePresenter { get; private set; }

        public static void SetCurrentScenePresenter(Scenes.ScenePresenter presenter)
        {
            ScenePresenter = presenter;
        }

        /// <summary>
        /// Runs the command after the given number of frames (0: at the next processing of the
        /// queue), through the callbacks registered for its type.
        /// </summary>
        public static void PushCommand(Command command, int frames = 0)
        {
            Process.Begin();
            _commands.Add(new PendingCommand { Command = command, Frame = Time.frameCount + frames });
        }

        /// <summary>
        /// Closes the server session, as quitting the app would, and forgets every presenter, singleton
        /// and pending command and removes the processor, so that a reloaded Begin scene starts from nothing.
        /// </summary>
        public static void Destroy()
        {
            Singleton.Get<GameNetwork.GameNet>().TCP.Destroy();
            _commands.Clear();
            Presenter.Clear();
            Singleton.Clear();
            ScenePresenter = null;
            Process.End();
        }

        private struct PendingCommand
        {
            public Command Command;
            public int Frame;
        }

        private static readonly List<PendingCommand> _commands = new List<PendingCommand>();

        private static void _RunCommands()
        {
            int frame = Time.frameCount;
            List<PendingCommand> due = _commands.FindAll(c => c.Frame <= frame);
            _commands.RemoveAll(c => c.Frame <= frame);
            foreach (PendingCommand pending in due)
            {
                CommandRegister.Execute(pending.Command);
            }
        }

        public static class Presenter
        {
            private static readonly Dictionary<Type, Cores.Presenter> _presenters = new Dictionary<Type, Cores.Presenter>();

            /// <summary>
            /// The presenter of that type in the scene (cached while it lives), or null.
            /// </summary>
            public static T Get<T>() where T : Cores.Presenter
            {
                Cores.Presenter presenter;
                if (_presenters.TryGetValue(typeof(T), out presenter) && presenter != null)
                    return (T)presenter;

                T found = UnityEngine.Object.FindObjectOfType<T>();
                if (found != null)
                    _presenters[typeof(T)] = found;
                return found;
            }

            internal static void Clear()
            {
                _presenters.Clear();
            }
        }

        public static class Singleton
        {
            private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

            public static T Get<T>() where T : class, new()
            {
                object instance;
                if (!_instances.TryGetValue(typeof(T), out instance))
                {
                    instance = new T();
                    _instances[typeof(T)] = instance;
                }
                return (T)instance;
            }

            internal static void Clear()
            {
                _instances.Clear();
            }
        }

        /// <summary>
        /// The game's processing state: Lock while a scene is being changed, Pause while the game
        /// is paused; Enable when neither.
        /// </summary>
        public static class Process
        {
            private static Processor _processor;
            private static bool _locked;
            private static bool _paused;

            public static bool Enable { get { return !_locked && !_paused; } }
            public static float FPS { get; private set; }

            // A scene change ends a pause (the won match's result page): the next scene runs.
            public static void Lock() { _locked = true; _paused = false; }
            public static void Unlock() { _locked = false; }
            public static void Pause() { _paused = true; }
            public static void Resume() { _paused = false; }

            internal static void Begin()
            {
                if (_processor != null)
                    return;
                GameObject obj = new GameObject("Core");
                UnityEngine.Object.DontDestroyOnLoad(obj);
                _processor = obj.AddComponent<Processor>();
            }

            internal static void End()
            {
                if (_processor != null)
                    UnityEngine.Object.Destroy(_processor.gameObject);
                _processor = null;
                _locked = false;
                _paused = false;
            }

            internal sealed class Processor : MonoBehaviour
            {
                private void Update()
                {
                    if (Time.unscaledDeltaTime > 0f)
                        FPS = 1f / Time.unscaledDeltaTime;
                    _RunCommands();
                }
            }
        }
    }
}
