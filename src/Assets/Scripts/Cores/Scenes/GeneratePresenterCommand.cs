/*
 * Finds or creates the GameObject named mName and attaches a presenter of type T. An existing
 * object goes through Binder.ConstructorMonoBehaviour, and a new one through Binder.AddComponent.
 */
using UnityEngine;
using Assets.Scripts.Cores.Commands;

namespace Assets.Scripts.Cores.Scenes
{
	public class GeneratePresenterCommand : Command 
    {
        protected readonly string mName;

        public GeneratePresenterCommand(string name)
        {
            mName = name;
        }

        public T GeneratePresenter<T>() where T : Presenter
        {
			GameObject obj = GameObject.Find(mName);

			T presenter = null;
            if (null != obj)
            {
                presenter = Binder.ConstructorMonoBehaviour<T>(obj) as T;
            }
            else
            {
			    obj = new GameObject(mName);
			    presenter = Binder.AddComponent<T>(mName, obj) as T;
            }

            return presenter;
        }
	}
}
