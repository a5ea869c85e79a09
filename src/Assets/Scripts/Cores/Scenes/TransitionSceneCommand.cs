/*
 * Describes a scene change. SceneName is the Unity scene to load, ScriptName (defaulting to
 * SceneName) names the presenter to generate, and StateCoroutine is handed to that presenter.
 * TransitionReBeginSceneCommand adds nothing beyond its own type.
 */
using UnityEngine;
using Assets.Scripts.Cores.Commands;
using Assets.Scripts.Cores.Resources;

namespace Assets.Scripts.Cores.Scenes
{
	public class TransitionSceneCommand : Command 
    {
        public TransitionSceneCommand(string name)
        {
            SceneName = name;
            ScriptName = SceneName;
        }
        
        public string SceneName { get; private set;}
        public string ScriptName { get; private set;}
        public string StateCoroutine { get; private set; }

        public void CommandScript(string script)
        {
            ScriptName = script;
        }

        public void CommandStateCoroutine(string stateCoroutine)
        {
            StateCoroutine = stateCoroutine;
        }
    }

    public class TransitionReBeginSceneCommand : TransitionSceneCommand
    {
        public TransitionReBeginSceneCommand(string name) :base(name) {}
    }
}
