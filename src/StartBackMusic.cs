using UnityEngine;

// The background music, kept across scenes: clip 0 for the start scene, 1 for the AR scene.
public class StartBackMusic : MonoBehaviour
{
    public static StartBackMusic instance;
    public AudioClip[] clips;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetMucis(int i)
    {
        var source = GetComponent<AudioSource>();
        source.clip = clips[i];
        source.loop = true;
        source.Play();
    }
}
