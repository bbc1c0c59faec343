using UnityEngine;

namespace EasyAR
{
    // A card target: hands the tracker's found and lost on to the scene's TrackManager.
    public class EasyImageTargetBehaviour : ImageTargetBehaviour
    {
        protected internal override void Found()
        {
            TrackManager.instance.FoudCos(Name);
            TrackManager.instance.OnTrackingFound(gameObject);
        }

        protected internal override void Lost()
        {
            TrackManager.instance.NotFoundCos(Name);
            TrackManager.instance.OnTrackingLost(gameObject);
        }
    }
}
