using System.Collections;
using UnityEngine;

// On the object "Capture": saves a screenshot, holding the model's input back meanwhile.
public class Captures : MonoBehaviour
{
    public void Capture() => StartCoroutine(Shot());

    IEnumerator Shot()
    {
        ModelAnimtaion.isCap = true;
        yield return new WaitForEndOfFrame();
        Application.CaptureScreenshot("Screenshot" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png");
        ModelAnimtaion.isCap = false;
    }
}
