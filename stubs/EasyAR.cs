// Stand-in for the EasyAR camera tracker SDK (a device): the host says which card is in front of the camera.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EasyAR
{
    public enum StorageType
    {
        Assets
    }

    public class ImageTargetBehaviour : MonoBehaviour
    {
        public string Path, Name;
        public StorageType Storage;
        public Vector2 Size;
        public bool ActiveTargetOnStart;

        public void Bind(ImageTrackerBehaviour tracker) => tracker.targets.Add(this);
        protected internal virtual void Found()
        {
        }
        protected internal virtual void Lost()
        {
        }
    }

    public class ImageTrackerBehaviour : MonoBehaviour
    {
        public string card;
        public List<ImageTargetBehaviour> targets = new List<ImageTargetBehaviour>();
        string seen;

        // Reports the card that left the view as lost and the one now in view as found.
        void Update()
        {
            if (card != seen)
            {
                var bound = targets.Where(t => t && t.ActiveTargetOnStart).ToList();
                bound.Find(t => t.Name == seen)?.Lost();
                bound.Find(t => t.Name == card)?.Found();
                seen = card;
            }
        }
    }
}
