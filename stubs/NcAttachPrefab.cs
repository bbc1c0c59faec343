// Stand-in for the effect kit's NcAttachPrefab: an empty component that TrackManager only enables.
using UnityEngine;

public class NcAttachPrefab : MonoBehaviour
{
}
