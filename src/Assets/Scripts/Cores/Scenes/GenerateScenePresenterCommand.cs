/*
 * Appends Scene to the given name, so Lobby becomes LobbyScene, and carries an optional state
 * coroutine name for the presenter.
 */
using UnityEngine;

namespace Assets.Scripts.Cores.Scenes
{
	public class GenerateScenePresenterCommand : GeneratePresenterCommand 
    {
        const string _postfix = "Scene";

        string _stateCoroutine = string.Empty;
        public string StateCoroutine { get { return _stateCoroutine; } }

        public GenerateScenePresenterCommand(string name, string stateCoroutine = "")
            : base(name + _postfix)
        {
            _stateCoroutine = stateCoroutine;
        }
	}
}
