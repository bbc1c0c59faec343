/*
 * Runs the scanning scene. At start it builds 26 image targets and looks up the audio and capture
 * helpers. When FoudCos gets a target name, it loads the matching model from Resources and keeps
 * at most one model in LoadGame at a time. Update shows kuang only while nothing is loaded and
 * mirrors that in the static IsTrack. The remaining public methods are UI handlers for capture,
 * returning to the init scene, the card tween, opening links, and turning renderers and colliders
 * on or off when tracking changes.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections.Generic;
 
using System.IO;
public class TrackManager : MonoBehaviour
{
    private static TrackManager _instance;
    /// <summary>
    /// Looked up by type on first access and then cached.
    /// </summary>
    public static TrackManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TrackManager>();
            }
            return _instance;
        }
    }

    public move move;
    public static bool IsTrack=false;
    public EasyAR.ImageTrackerBehaviour imt;
    public GameObject kuang;
    public TweenTransform pt;
    void Awake()
    {
        // Creates targets named 1 to 26. Each reads i.jpg from asset storage at unit size and is
        // bound to the imt tracker.
        for (int i = 1; i < 27; i++)
        {
            GameObject clone = Instantiate(Resources.Load("Track")) as GameObject;
            EasyAR.EasyImageTargetBehaviour easyImageTarget = clone.GetComponent<EasyAR.EasyImageTargetBehaviour>();
            easyImageTarget.ActiveTargetOnStart = true;
            easyImageTarget.Path = i+".jpg";
            easyImageTarget.Name = i + "";
            easyImageTarget.Storage = EasyAR.StorageType.Assets;
            easyImageTarget.Size = Vector2.one;
            easyImageTarget.Bind(imt);
            clone.name = i + "";
        }
        // If no object named Capture exists, the error is caught and logged and cap stays null.
        try
        {
            playAudio = FindObjectOfType<PlayAudio>();
            cap = GameObject.Find("Capture").GetComponent<Captures>();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        LoadGame = new Dictionary<string, GameObject>();
    } 
 
    void Start()
    {
        // Music track 1 plays in this scene; Back switches to 0 before leaving.
        StartBackMusic.instance.SetMucis(1);
    }
    private PlayAudio playAudio;
    private Captures cap;
    public Dictionary<string, GameObject> LoadGame;


    public void Capture()
    {
        cap.Capture();
    }
    public void Back()
    {
        StartBackMusic.instance.SetMucis(0);
        SceneManager.LoadScene("init");
    }
    public NcAttachPrefab np;
    //当扫描到C01的时候，就加载这个对应的C01
    public void  FoudCos(string cos)
    {
     
        // move.Stop runs even when the same model is already loaded; only a new name replaces the
        // model.
        move.Stop();
        if (LoadGame.ContainsKey(cos))
        {
            return;
        }
        
        // Keys are copied into a list so they can be read by position while every earlier model is
        // destroyed before Clear.
        List<string> keys = new List<string>(LoadGame.Keys);
        for (int i = 0; i < LoadGame.Count; i++)
        {
            Destroy(LoadGame[keys[i]]);
        }
        LoadGame.Clear();

        np.enabled = true;
        // Expects a prefab at Resources/model/ plus the name; renaming the clone to cos drops the
        // "(Clone)" suffix so its name matches the key.
        GameObject clone = Instantiate(Resources.Load("model/" + cos)) as GameObject;
        clone.name = cos;
        LoadGame.Add(cos, clone);

    }

    public void NotFoundCos(string cos)
    {
        if (LoadGame.ContainsKey(cos))
        {
           // Only acts on the model that is currently loaded; any other name just unloads unused
           // assets.
           move.init(LoadGame[cos].transform);
        }

        Resources.UnloadUnusedAssets();
    }
    void Update()
    {
        // Nothing here runs if no PlayAudio was found in Awake.
        if (playAudio != null)
        {          
            if (LoadGame.Count > 0)
            {

                if (kuang.activeInHierarchy)
                {
                    kuang.SetActive(false);
                }

                IsTrack = true;
            }
            else
            {
                if (!kuang.activeInHierarchy)
                {
                    kuang.SetActive(true);
                }

                IsTrack = false;
            }

            
                
            
           
        }  
    }

    public void SaveImage(string value)
    {
        // Instantiate names the copy "SaveImage(Clone)", so this lookup keeps at most one instance
        // open.
        if (!GameObject.Find("SaveImage(Clone)"))
        {
            Instantiate(Resources.Load("SaveImage"));
        }
    }
    public void OpenCardUI()
    {
        // The tween is enabled first so it updates; CloseCard plays the same tween in reverse.
        pt.enabled = true;
        pt.PlayForward();
    }
    public void CloseCard()
    {
        pt.enabled = true;
        pt.PlayReverse();
    }
    public void OpenCard()
    {
        Application.OpenURL("http://www.cardshop.example/download/Card.png");
    }
    public void  Go()
    {
        Application.OpenURL(PathUrl.GzUrl);
    }

public void OnTrackingFound(GameObject game)
{
    // The true argument includes inactive children, so every renderer and collider under game is
    // switched.
    foreach (var r in game.GetComponentsInChildren<Renderer>(true))
    {
        r.enabled = true;
    }
    foreach (var col in game.GetComponentsInChildren<Collider>(true))
    {
        col.enabled = true;
    }

}

    public void OnTrackingLost(GameObject game)
{
    foreach (var r in game.GetComponentsInChildren<Renderer>(true))
    {
        r.enabled = false;
    }
    foreach (var col in game.GetComponentsInChildren<Collider>(true))
    {
        col.enabled = false;
    }
  
}

   
}
