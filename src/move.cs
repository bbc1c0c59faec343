using UnityEngine;

// Carries a lost card's model to this object's place in view, and puts it back on the card when found.
public class move : MonoBehaviour
{
    public float step = 0.2f;
    Transform model;
    Vector3 onCard;

    public void init(Transform model)
    {
        this.model = model;
        onCard = model.localPosition;
    }

    public void Stop()
    {
        if (model)
        {
            model.localPosition = onCard;
        }
        model = null;
    }

    void Update()
    {
        if (model)
        {
            model.localPosition = Vector3.MoveTowards(model.localPosition, transform.position, step);
        }
    }
}
