using UnityEngine;

// On each particle prefab: plays its particles and sizes them with the model's zoom.
public class ParticeManager : MonoBehaviour
{
    public void init()
    {
        foreach (var p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Play();
        }
    }

    public void add() => Size(1.02f);

    public void jj() => Size(0.94f);

    void Size(float f)
    {
        foreach (var p in GetComponentsInChildren<ParticleSystem>())
        {
            p.startSize *= f;
        }
    }
}
