// Stand-in for NGUI's TweenTransform: moves its object between two places over a duration.
using UnityEngine;

public class TweenTransform : MonoBehaviour
{
    public Vector3 from, to;
    public float duration = 1;
    float done, way;

    public void PlayForward() => way = 1;
    public void PlayReverse() => way = -1;

    void Update()
    {
        done = System.Math.Clamp(done + way * Time.deltaTime / duration, 0, 1);
        transform.localPosition = from + (to - from) * done;
    }
}
