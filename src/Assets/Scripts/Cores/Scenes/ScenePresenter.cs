/*
 * Serves as the base for per-scene presenters: each frame it advances its Element by
 * Time.deltaTime, and on destroy it stops its coroutines and destroys the Element. Subclasses
 * supply Release and Initialize.
 */
using Assets.Scripts.Cores.Elements;
using UnityEngine;

namespace Assets.Scripts.Cores.Scenes
{
	public abstract class ScenePresenter : Presenter 
    {
		public Element Element{ get; set; }

        public abstract void Release();
        public abstract void Initialize();

        public string StateCoroutine { protected get; set; }

        protected ScenePresenter() { }

		protected override void OnDestroy()
		{
			base.StopAllCoroutines ();
            if (Element != null)
				Element.Destroy();
		}

		protected virtual void Update()
		{
            if (Element != null)
				Element.Update(Time.deltaTime);
		}
	}
}
