using UnityEngine;

// Plays a model's sound, the clip at audio/<name>, from the start.
public class PlayAudio : MonoBehaviour
{
    public void Play(string name)
    {
        var source = GetComponent<AudioSource>();
        source.clip = Resources.Load("audio/" + name) as AudioClip;
        source.Play();
    }
}
