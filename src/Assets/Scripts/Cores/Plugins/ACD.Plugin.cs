/*
 * Connects detector commands to their handlers: Initialize registers a start and a stop callback
 * with CommandRegister for each of four detector kinds, sending every start command to OnStart and
 * every stop command to OnStop.
 */
using Assets.Scripts.Cores.Commands;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Cores.Plugins;
using Assets.Scripts.Cores.Resources;

namespace Assets.Scripts.Cores.Plugins
{
    public class ACD : IInitializer
    {
        public void Initialize()
        {
            // Command 등록
            CommandRegister.AddCallback<StartInjectionDetectorCommand>(_OnStartDetector);
            CommandRegister.AddCallback<StopInjectionDetectorCommand>(_OnStopDetector);
            CommandRegister.AddCallback<StartSpeedHackDetectorCommand>(_OnStartDetector);
            CommandRegister.AddCallback<StopSpeedHackDetectorCommand>(_OnStopDetector);
            CommandRegister.AddCallback<StartObscuredCheatingDetectorCommand>(_OnStartDetector);
            CommandRegister.AddCallback<StopObscuredCheatingDetectorCommand>(_OnStopDetector);
            CommandRegister.AddCallback<StartWallHackDetectorCommand>(_OnStartDetector);
            CommandRegister.AddCallback<StopWallHackDetectorCommand>(_OnStopDetector);
        }

        private void _OnStartDetector(Command command)
        {
            // Every start command type registered above must derive from StartDetectorCommand, or
            // the as cast gives null and OnStart throws NullReferenceException; the stop handler
            // has the same rule for StopDetectorCommand.
            var data = command as StartDetectorCommand;

            data.OnStart();
        }

        private void _OnStopDetector(Command command)
        {
            var data = command as StopDetectorCommand;

            data.OnStop();
        }
    }
}
