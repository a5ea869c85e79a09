/*
 * Drives scene changes through commands. Awake registers handlers, makes Binder give each
 * ScenePresenter a new Element, and queues a presenter for the open scene. A transition locks
 * Core.Process and clears sounds, the old presenter, volatile bundles and unused assets. It then
 * loads the scene's bundles and the level and queues generation of the new presenter, whose
 * handler unlocks the process.
 */
using System;
using UnityEngine;
using System.Collections;
using Assets.Scripts.Cores.Commands;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;

namespace Assets.Scripts.Cores.Scenes
{
    public sealed class SceneManager : Presenter 
	{
		public SceneManager () {}

        protected override void Awake()
        {
            base.Awake();
            CommandRegister.AddCallback<TransitionSceneCommand>(_OnTransitionScene);
            CommandRegister.AddCallback<GenerateScenePresenterCommand>(_OnGenerateScenePresenter);

            Binder.SetConstructor<ScenePresenter>(_ConstructScenePresenter);

            string currentScene = Application.loadedLevelName;
            // Begin, Lobby and InGame keep their own names; any other scene is treated as InGame,
            // so the presenter object looked up is InGameScene.
            bool isNotInGame = (currentScene.Equals(Scene.Begin.ToString()) || currentScene.Equals(Scene.Lobby.ToString()) || currentScene.Equals(Scene.InGame.ToString())) ? true : false;

            // Push Command
            string scene = isNotInGame ? currentScene : Scene.InGame.ToString();
            Core.PushCommand(new GenerateScenePresenterCommand(scene));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            CommandRegister.RemoveCallbackAll();
            Binder.Clear();
        }
        private void _OnTransitionScene(Command command)
        {
            TransitionSceneCommand tsCommand = command as TransitionSceneCommand;

            StartCoroutine(_SafeTransition(tsCommand));
        }
        /// <summary>
        /// Loading progress reaches 10, 30 and 50 along the way. The lock taken here stays held
        /// after the coroutine ends, until _OnGenerateScenePresenter unlocks it.
        /// </summary>
        private IEnumerator _SafeTransition(TransitionSceneCommand command)
        {
            Core.Process.Lock();

            SoundManager sm = Core.Presenter.Get<SoundManager>();
            sm.SceneUsedCleanup();

            Core.ScenePresenter.Release();

            ResourceManager rm = Core.Presenter.Get<ResourceManager>();
            
			// This path unlocks the process and ends the coroutine without dereferencing
			// rm.
			if (null == rm)
			{
				StopCoroutine("_SafeTransition");
				Core.Process.Unlock();
				yield break;
			}

			yield return StartCoroutine (rm.CleanupUnused ());

			Assets.Scripts.Utility.UIUtil.ProgressLoadingUI ( 10f );
            yield return null;

            //GC 콜렉팅, 유니티 리소스 언로드
            AsyncOperation ao = UnityEngine.Resources.UnloadUnusedAssets();

            // Waits frame by frame so that the bundle and level loads below start only after the
            // unload finishes.
            while (ao.isDone == false)
                yield return null;
			
            if(rm.UseAssetBundle)
				yield return StartCoroutine (rm.LoadSceneBundle(command.SceneName));
            
			Assets.Scripts.Utility.UIUtil.ProgressLoadingUI ( 30f );
            yield return null;

            Application.LoadLevel(command.SceneName);
            GC.Collect();
			Console.Memory.EventGarbageCollect ();

            // The presenter name comes from ScriptName, which can differ from the scene that was
            // loaded.
            Core.PushCommand(new GenerateScenePresenterCommand(command.ScriptName, command.StateCoroutine), 1);
			
			Assets.Scripts.Utility.UIUtil.ProgressLoadingUI ( 50f );
		}

        private void _OnGenerateScenePresenter(Command command)
        {
            GenerateScenePresenterCommand gspCommand = command as GenerateScenePresenterCommand;
            
            ScenePresenter presenter = gspCommand.GeneratePresenter<ScenePresenter>();
            Core.SetCurrentScenePresenter(presenter);
            Core.Process.Unlock();

            // StateCoroutine is set before Initialize so the presenter can read it there.
            // Element.Initialize needs Element to be set, which _ConstructScenePresenter does in
            // this code.
            presenter.StateCoroutine = gspCommand.StateCoroutine;
            presenter.Initialize();
            presenter.Element.Initialize();
        }

        private object _ConstructScenePresenter(object obj)
        {
            ScenePresenter scenePresenter = obj as ScenePresenter;
            scenePresenter.Element = new Elements.Element();
            
            return scenePresenter;
        }

        IEnumerator LoadLevelAsync(string sceneName)
        {
            AsyncOperation async = Application.LoadLevelAsync(sceneName);
            yield return async;
        }
    }
}
