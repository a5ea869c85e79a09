/*
 * Forwards actor events to the shared Cores.Core.Process, pausing or resuming it on the
 * remaining-time events.
 */
namespace Assets.Scripts.Scenes
{
    public class GameActorEventHandler : iActorEventHandleInterface
    {
        public GameActorEventHandler()
        {
        }

        public void OnActorEvent(ActorEvent eventfromactor)
        {
            // A null event is ignored, so the switch never reads eEventID from null.
            if (eventfromactor == null) return;

            switch (eventfromactor.eEventID)
            {
                // GameStart, GameEnd and any unlisted event ID do nothing here.
                case EActorEvent.GameStart:
                    break;
                case EActorEvent.GameEnd:
                    break;
                case EActorEvent.PauseRemainTime:
                    Cores.Core.Process.Pause();
                    break;
                case EActorEvent.ResumeRemainTime:
                    Cores.Core.Process.Resume();
                    break;
            }
        }
    }
}
