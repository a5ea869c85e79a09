/*
 * Holds a scene presenter's child presenters and forwards lifecycle calls to them.
 * PresenterList.Add creates each presenter as a component and queues it. Initialize runs
 * IInitializer only on the queued presenters, while Update and Destroy reach every presenter that
 * implements IUpdater or IDestroyer. After Destroy both lists are empty, so nothing is driven
 * until presenters are added again.
 */
using System.Collections.Generic;
using Assets.Scripts.Cores.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Cores.Elements
{
    /// <summary>
    /// What a scene presenter owns: the presenters it adds, initialised, updated and destroyed
    /// with it.
    /// </summary>
    public class Element : IInitializer, IUpdater, IDestroyer
    {
        public PresenterList Presenter { get; private set; }

        public Element()
        {
            Presenter = new PresenterList();
        }

        public void Initialize()
        {
            Presenter.Initialize();
        }

        public void Update(float deltaTime)
        {
            // This loops over the array that All returns, so a presenter added during an update is
            // first updated on the next call.
            foreach (Cores.Presenter presenter in Presenter.All)
            {
                IUpdater updater = presenter as IUpdater;
                if (updater != null && presenter != null)
                    updater.Update(deltaTime);
            }
        }

        public void Destroy()
        {
            foreach (Cores.Presenter presenter in Presenter.All)
            {
                IDestroyer destroyer = presenter as IDestroyer;
                // The Unity null comparison skips presenters whose objects have already been
                // destroyed.
                if (destroyer != null && presenter != null)
                    destroyer.Destroy();
            }
            // Clearing both lists means Get returns null afterwards, and later Update or Destroy
            // calls reach nothing.
            Presenter.Clear();
        }

        public class PresenterList
        {
            private readonly List<Cores.Presenter> _presenters = new List<Cores.Presenter>();
            private readonly List<Cores.Presenter> _uninitialized = new List<Cores.Presenter>();

            internal Cores.Presenter[] All { get { return _presenters.ToArray(); } }

            /// <summary>
            /// A child object named after T under the parent, carrying a new T.
            /// </summary>
            public T Add<T>(Transform parent) where T : Cores.Presenter
            {
                // The object is named after the type, so Add<FooPresenter> creates an object
                // called "FooPresenter".
                GameObject obj = new GameObject(typeof(T).Name);
                obj.transform.parent = parent;
                return Add<T>(obj);
            }

            public T Add<T>(GameObject obj) where T : Cores.Presenter
            {
                T presenter = obj.AddComponent<T>();
                _presenters.Add(presenter);
                // The presenter is queued separately so that the next Initialize call initialises
                // it exactly once.
                _uninitialized.Add(presenter);
                return presenter;
            }

            public T Get<T>() where T : Cores.Presenter
            {
                // Returns the first presenter, in the order they were added, that is a T or
                // derives from T, or null if there is none.
                foreach (Cores.Presenter presenter in _presenters)
                {
                    T found = presenter as T;
                    if (found != null)
                        return found;
                }
                return null;
            }

            /// <summary>
            /// Initialises the presenters added since the last call.
            /// </summary>
            public void Initialize()
            {
                // The queue is copied and cleared before any initialiser runs, so presenters added
                // during initialisation wait for the next call instead of changing this loop.
                Cores.Presenter[] pending = _uninitialized.ToArray();
                _uninitialized.Clear();
                foreach (Cores.Presenter presenter in pending)
                {
                    IInitializer initializer = presenter as IInitializer;
                    if (initializer != null && presenter != null)
                        initializer.Initialize();
                }
            }

            internal void Clear()
            {
                _presenters.Clear();
                _uninitialized.Clear();
            }
        }
    }
}
