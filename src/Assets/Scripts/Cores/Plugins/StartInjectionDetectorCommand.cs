/*
 * Wraps the start and stop of four static anti-cheat detectors (injection, speed hack, obscured
 * values, wall hack) as command objects. Each constructor reads the detector's isRunning flag once
 * and stores the result in mEnable. OnStart then starts detection only if the detector was idle at
 * that moment, and OnStop stops it only if it was running. A repeated start or stop therefore does
 * nothing. The flag is read at construction, so a command should run soon after it is built: a
 * state change in between is not seen.
 */
using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Commands;

using CodeStage.AntiCheat.Detectors;

namespace Assets.Scripts.Cores.Plugins
{
    public abstract class StartDetectorCommand : Command            
    {
        /// <summary>
        /// Set by each subclass constructor; true means the detector was idle when the command was
        /// built, so OnStart may start it.
        /// </summary>
        protected bool mEnable;
        
        /// <summary>
        /// Does nothing unless mEnable was set at construction; calling it twice on the same
        /// command starts the detector again only if the first call did not.
        /// </summary>
        public abstract void OnStart();
        /// <summary>
        /// Handed to the detector as its detection callback; every override in this file has an
        /// empty body, so a detection currently triggers nothing here.
        /// </summary>
        protected abstract void OnDetected();
    }
    
    public abstract class StopDetectorCommand : Command
    {
        /// <summary>
        /// True when the detector was running at construction, so OnStop has something to stop.
        /// </summary>
        protected bool mEnable;
        
        public abstract void OnStop();
    }
    
    public class StartInjectionDetectorCommand : StartDetectorCommand
    {
        public StartInjectionDetectorCommand(): base()
        {
            // Inverted: a start command built while detection already runs stays disabled, which
            // avoids registering the callback a second time.
            mEnable = !InjectionDetector.isRunning;
        }           
        
        public override void OnStart()
        {      
            if(mEnable)
            {
                // Passes the method group, so the detector calls back into this command instance.
                InjectionDetector.StartDetection(OnDetected);     
            }
        }
        
        protected override void OnDetected()
        {
        }
    } 

    public class StopInjectionDetectorCommand : StopDetectorCommand
    {
        public StopInjectionDetectorCommand()
        {
              // Sampled once here; if the detector is started after this command is built, OnStop
              // will not stop it.
              mEnable = InjectionDetector.isRunning;
        }

        public override void OnStop()
        {
            if(mEnable)
            {
                InjectionDetector.StopDetection();
            }
        }
    }

    
    public class StartSpeedHackDetectorCommand : StartDetectorCommand
    {
        public StartSpeedHackDetectorCommand(): base()
        {
            // Same rule as the injection command: enabled only if the speed-hack detector is idle
            // now.
            mEnable = !SpeedHackDetector.isRunning;
        }           
        
        public override void OnStart()
        {
            if(mEnable)
            {
                SpeedHackDetector.StartDetection(OnDetected);     
            }
        }
        
        protected override void OnDetected()
        {
        }
    } 
    
    public class StopSpeedHackDetectorCommand : StopDetectorCommand
    {
        public StopSpeedHackDetectorCommand()
        {
            mEnable = SpeedHackDetector.isRunning;
        }

        public override void OnStop()
        {
            if(mEnable)
            {
                SpeedHackDetector.StopDetection();
            }
        }
    }

    
    public class StartObscuredCheatingDetectorCommand : StartDetectorCommand
    {
        public StartObscuredCheatingDetectorCommand(): base()
        {
            // Enabled only if the obscured-cheating detector is not running at construction.
            mEnable = !ObscuredCheatingDetector.isRunning;
        }           
        
        public override void OnStart()
        {
            if(mEnable)
            {
                ObscuredCheatingDetector.StartDetection(OnDetected);     
            }
        }
        
        protected override void OnDetected()
        {
        }

    } 
    
    
    
    public class StopObscuredCheatingDetectorCommand : StopDetectorCommand
    {
        public StopObscuredCheatingDetectorCommand()
        {
            mEnable = ObscuredCheatingDetector.isRunning;
        }

        public override void OnStop()
        {
            if(mEnable)
            {
                ObscuredCheatingDetector.StopDetection();
            }
        }
    }

    
    public class StartWallHackDetectorCommand : StartDetectorCommand
    {
        public StartWallHackDetectorCommand(): base()
        {
            // Enabled only if the wall-hack detector is idle at construction.
            mEnable = !WallHackDetector.isRunning;
        }           
        
        public override void OnStart()
        {
            if(mEnable)
            {
                WallHackDetector.StartDetection(OnDetected);     
            }
        }
        
        protected override void OnDetected()
        {
        }

    }  
    
    public class StopWallHackDetectorCommand : StopDetectorCommand
    {
        public StopWallHackDetectorCommand()
        {
            // True only when the wall-hack detector is running as this command is built.
            mEnable = WallHackDetector.isRunning;
        }

        public override void OnStop()
        {
            if(mEnable)
            {
                WallHackDetector.StopDetection();
            }
        }
    }
    

}
