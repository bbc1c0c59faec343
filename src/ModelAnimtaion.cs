/*
 * Shows a model that grows in from zero scale and then lets the user pinch or use the arrow keys
 * to resize it, swipe to turn it, and click it to step through a set of one-shot clips. Ani,
 * AniLoop, Nc, Ncparent, LoopNc and LoopNcP are parallel arrays indexed by Number. A click queues
 * Ani[Number], and LateUpdate swaps in that clip's particle once it starts. When nothing is
 * playing, LateUpdate falls back to AniLoop[Number] with its looping particle. PrList holds the
 * spawned particle clones so the next swap can destroy them, and input is ignored until Init
 * finishes, after Stop, or while the static isCap is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModelAnimtaion : MonoBehaviour
{
    /// <summary>
    /// Static, so one flag blocks input on every instance at once.
    /// </summary>
    public static bool isCap;//是否是截图
    public Transform ModelScale;//放大模型
    public GameObject Model;//父对象

    public bool isFirst;//是否是第一组点播动画
    /// <summary>
    /// When false, a click that wraps to clip 0 plays the audio but returns before setting wait, so
    /// no Nc particle is spawned for that clip.
    /// </summary>
    public bool isFirstEx;//是否是第一个点播动画也是绑定的音频
    public AnimationClip[] Ani;//点播动画
    public AnimationClip[] AniLoop;//点播动画对应的循环动画

    public GameObject[] Nc;//点播背景粒子
    public Transform[] Ncparent;//将粒子挂到模型下
    public GameObject[] LoopNc;//循环点播粒子
    public Transform[] LoopNcP;//将粒子挂到模型下

    private PlayAudio Myaudio;//声音

    private bool isPlay;//是否可以点播

    private int Number;//点播的下标
    /// <summary>
    /// Starts at one, so the first Init grows the model to unit scale; Stop and Pause overwrite it
    /// with the size they hide.
    /// </summary>
    private Vector3 OldScale= Vector3.one;//缩放大小
    void Awake()
    {
     
        // Hidden at zero scale until Init grows it to OldScale.
        ModelScale.localScale = Vector3.zero;

     

    }
    
    /// <summary>
    /// The resize limits come from the model's starting x scale, so a start of 1 gives minscale 1
    /// and maxScale 2. Init runs as a coroutine so its particle delay and grow-in can span frames.
    /// </summary>
    void Start()
    {
        minscale = this.Model.transform.localScale.x;
        maxScale = this.Model.transform.localScale.x * 2;
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        Myaudio = FindObjectOfType<PlayAudio>();
        PrList = new List<GameObject>();
        StartCoroutine(Init());
       
       
    }

    

    void Update()
    {

        if (!isPlay||isCap)
        {
            return;
        }
       
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            // Only a press that hits a collider whose name matches Model's name stamps ClickTime,
            // so only such a press can later count as a click.
            if (Physics.Raycast(ray, out hit, 10000))
            {
                if (hit.collider.name == this.Model.name)
                {
                    ClickTime = Time.time;
                }
            }
        }

      
      
        if (Input.touchCount > 0)
        {
            if (Input.touchCount > 1)
            {
                // Three or more fingers do nothing.
                if (Input.touchCount == 2)
                {
                    Vector2 nP1, nP2;

                    //多点触碰, 放大缩小 
                    if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        nP1 = Input.GetTouch(0).position;
                        nP2 = Input.GetTouch(1).position;

                        if (isEnlarge(oldPosition1, oldPosition2, nP1, nP2))
                        {

                            //放大
                             
                            if (this.Model.transform.localScale.x > maxScale)
                            {
                                // Past maxScale the model is nudged back 2% and the step ends
                                // early, so the limit is a soft bounce rather than a clamp: with
                                // max 2, a scale of 2.05 becomes about 2.009.
                                this.Model.transform.localScale = this.Model.transform.localScale - this.Model.transform.localScale * 0.02f;
                                return;
                            }
                            else
                            {
                                // Each ParticeManager under this object gets add() once per grow
                                // step, before the scale changes; shrink steps call jj() instead.
                                foreach (var item in GetComponentsInChildren<ParticeManager>())
                                {
                                    item.add();
                                }
                                this.Model.transform.localScale = this.Model.transform.localScale + this.Model.transform.localScale * 0.02f;
                              
                            }
                        }
                        else
                        {
                            //缩小
                            if (this.Model.transform.localScale.x <= minscale)
                            {
                                // At or below minscale, a shrink gesture instead grows the model
                                // 6% to push it back over the floor: with minscale 1, a scale of
                                // 0.98 becomes 1.0388.
                                this.Model.transform.localScale = this.Model.transform.localScale + this.Model.transform.localScale * 0.06f;
                                return;
                            }
                            else
                            {
                                foreach (var item in GetComponentsInChildren<ParticeManager>())
                                {
                                    item.jj();
                                }
                                // Pinch growth is 2% per frame but pinch shrinking is 6%, so
                                // shrinking is three times faster.
                                this.Model.transform.localScale = this.Model.transform.localScale - this.Model.transform.localScale * 0.06f;                             
                            }
                        }
                        // These are refreshed only after a completed resize step; the bounce
                        // branches return before reaching here.
                        oldPosition1 = nP1;
                        oldPosition2 = nP2;
                    }

                }
                
            }
            else
            {
                //单点触碰,水平旋转 
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Vector2 deltaPos = Input.GetTouch(0).deltaPosition;
                  
                    // The ±0.5 pixel dead zone ignores small jitter. Each qualifying frame turns
                    // the model 2 degrees about the vertical axis: a rightward drag turns about
                    // down, a leftward drag about up.
                    if (deltaPos.x > 0.5f)
                    {
                        this.Model.transform.Rotate(Vector3.down, 2);
                    }

                    else if (deltaPos.x < -0.5f)
                    {
                        this.Model.transform.Rotate(Vector3.up, 2);
                    }

                  
                }
            }

        }

        // Each key press changes the scale by 6% in either direction, using the same soft limits
        // as the pinch.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
           

            //放大
            if (this.Model.transform.localScale.x > maxScale)
            {
                this.Model.transform.localScale = this.Model.transform.localScale - this.Model.transform.localScale * 0.06f;
                return;
            }
            else
            {
                foreach (var item in GetComponentsInChildren<ParticeManager>())
                {
                    item.add();
                }
                this.Model.transform.localScale = this.Model.transform.localScale + this.Model.transform.localScale * 0.06f;
                
            }
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
          
            //缩小
            if (this.Model.transform.localScale.x <= minscale)
            {
                this.Model.transform.localScale = this.Model.transform.localScale + this.Model.transform.localScale * 0.06f;
                return;
            }
            else
            {
                foreach (var item in GetComponentsInChildren<ParticeManager>())
                {
                    item.jj();
                }
                this.Model.transform.localScale = this.Model.transform.localScale - this.Model.transform.localScale * 0.06f;
             
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // A release within 0.4 s of the last press on the model is a click; a longer hold
            // resets the click state in the else branch.
            if (Time.time - ClickTime < 0.4f) //判断是否是点击
            {
                //------------判断循环动画是否播放完成---------
                if (this.Model.GetComponent<Animation>().IsPlaying(AniLoop[Number].name) && !isCheckChange)
                {
                    isCheckChange = true;
                    PlayFlag = true;
                }
                //-------------------播放的动画------------------------
                if (!PlayFlag)
                {
                    Myaudio.Play(this.transform.name);
                    return;
                }
                PlayFlag = false;
               
                // At the end, isFirst wraps to 0 (queuing OverAni first when isOver); otherwise it
                // wraps to 1, so clip 0 plays once (a lone clip replays). With three clips: 0,1,2,1,2.
                Number++;
              
                if (Number==Ani.Length)
                {
                    if (isFirst)
                    {
                        Number = 0;
                        if (isOver)
                        {
                            this.Model.GetComponent<Animation>().PlayQueued(OverAni.name);
                        }
                       

                    }
                    else
                    {
                        Number = Ani.Length > 1 ? 1 : 0;
                       
                    }
                   
                }
             
                // The clip is queued behind whatever is playing rather than cutting it off.
                this.Model.GetComponent<Animation>().PlayQueued(Ani[Number].name);
                Debug.Log("click"+Ani[Number].name);
                //---------判断第一组点播动画是否绑定音频---------
               
                if (!isFirstEx)
                {
                    if (Number==0)
                    {
                        Myaudio.Play(this.transform.name);
                        return;
                    }
                  
                }
               
              
                // Hands off to LateUpdate, which swaps in Nc[Number] once the queued clip is
                // actually playing.
                wait = true;
                Myaudio.Play(this.transform.name);
            }
            else
            {
                PlayFlag = false;
                isCheckChange = false;
            }
        }


    }

    /// <summary>
    /// Set only inside a click and cleared in the same frame once it is used.
    /// </summary>
    private bool PlayFlag;//是否要播放
  

    void LateUpdate()
    {
        if (isPlay)
        {
            // Fires once per clicked clip, on the first frame the queued Ani[Number] is playing.
            if (wait&&this.Model.GetComponent<Animation>().IsPlaying(Ani[Number].name))
            {
                //--先删除列表中除了循环动画的点播粒子（一个动画可以有多个点播粒子）
                while (PrList.Count>0)
                {
                    // Removing from the front until the list is empty destroys every particle,
                    // including the loop particle from the previous clip. UnloadUnusedAssets is
                    // started once per removed item.
                    Destroy(PrList[0]);
                    PrList.RemoveAt(0);
                    Resources.UnloadUnusedAssets();
                }
               
                wait = false;
                // Null entries mean that clip has no particle, but Nc and Ncparent must be at
                // least as long as Ani.
                if (Nc[Number]!=null)
                {
                    GameObject clone = Instantiate(Nc[Number]);
                    clone.transform.parent = Ncparent[Number];
                    clone.transform.localPosition = Nc[Number].transform.localPosition;
                    clone.transform.localScale = Nc[Number].transform.localScale;
                    clone.transform.rotation = Nc[Number].transform.rotation;
                    clone.GetComponent<ParticeManager>().init();
                    PrList.Add(clone);
                }
               
            }

            // Nothing playing means the one-shot clip ended. The matching loop clip then takes
            // over, and clearing isCheckChange lets the next click arm again.
            if (!this.Model.GetComponent<Animation>().isPlaying)
            {
                //--先删除列表中除了循环动画的点播粒子（一个动画可以有多个点播粒子）
                while (PrList.Count > 0)
                {
                    Destroy(PrList[0]);
                    PrList.RemoveAt(0);
                    Resources.UnloadUnusedAssets();
                }

                this.Model.GetComponent<Animation>().Play(AniLoop[Number].name, PlayMode.StopAll);
                // An empty LoopNc turns off loop particles entirely; otherwise it must be as long
                // as Ani.
                if (LoopNc.Length> 0 && LoopNc[Number] != null)
                {
                    GameObject clone = Instantiate(LoopNc[Number]);
                    clone.transform.parent = LoopNcP[Number];
                    clone.transform.localPosition = LoopNc[Number].transform.localPosition;
                    clone.transform.localScale = LoopNc[Number].transform.localScale;
                    clone.transform.rotation = LoopNc[Number].transform.rotation;
                    clone.GetComponent<ParticeManager>().init();
                    PrList.Add(clone);
                }
                
                isCheckChange = false;
            }
           
        }
    }

    /// <summary>
    /// Marks that the current loop has already been used to arm one click.
    /// </summary>
    private bool isCheckChange;
    private List<GameObject> PrList;//存放粒子
    private IEnumerator Init()
    {
        Number = 0;

        //--------初始化第一个点播粒子
        if (Nc[Number] != null)
        {
            GameObject clone = Instantiate(Nc[Number]);
            clone.transform.parent = Ncparent[Number];
            clone.transform.localPosition = Nc[Number].transform.localPosition;
            clone.transform.localScale = Nc[Number].transform.localScale;
            clone.transform.rotation = Nc[Number].transform.rotation;
            clone.GetComponent<ParticeManager>().init();
            PrList.Add(clone);
          
            // The half-second pause happens only when a first particle exists, so it shows before
            // the model grows.
            yield return new WaitForSeconds(0.5f);
        }


        //--------缩放动画--------
        bool Flag = false;
        while (!Flag)
        {
            
            // Grows 0.1 per frame until reaching OldScale.x; from zero to 1 this takes ten frames,
            // and a target between steps is overshot.
            ModelScale.localScale = ModelScale.localScale + new Vector3(0.1f, 0.1f, 0.1f);
            // The check runs after each step, so the loop ends on the frame the scale reaches or
            // passes the target.
            if (ModelScale.localScale.x >= OldScale.x)
            {
                Flag = true;
            }
            else
            {
                yield return null;
            }
        }

        //-------播放第一个点播动画---------
        this.Model.GetComponent<Animation>().Play(Ani[Number].name, PlayMode.StopAll);
        // isPlay is set only after the grow-in, so input stays blocked during it. Clip 0 starts
        // here directly, not through the click path, so no wait-driven swap happens for it.
        isPlay = true;
        wait = false;
     
        Myaudio.Play(this.transform.name);

    }
  
    /// <summary>
    /// True between a click queuing a clip and LateUpdate seeing that clip start.
    /// </summary>
    private bool wait;//是否要等待动画播放完成
    /// <summary>
    /// Saves the current size in OldScale so a later Init or Play restores it, and blocks input
    /// until Play or Init sets isPlay again.
    /// </summary>
    public void Stop()
    {
        wait = false;
        PlayFlag = false;
        isPlay = false;
        isCheckChange = false;
        OldScale = ModelScale.localScale;
        ModelScale.localScale = Vector3.zero;
        this.Model.GetComponent<Animation>().Stop();
    }
    /// <summary>
    /// Unlike Stop, it leaves isPlay set and the animation running, so input and LateUpdate go on
    /// while the model is hidden at zero scale.
    /// </summary>
    public void Pause()
    {
        wait = false;
        OldScale = ModelScale.localScale;
        ModelScale.localScale = Vector3.zero;
      

    }
    /// <summary>
    /// Restores the saved scale and re-enables input only; no clip or particle is restarted.
    /// </summary>
    public void Play()
    {
        ModelScale.localScale = OldScale;
        isPlay = true;
       
    }

    #region 缩放对象

    /// <summary>
    /// When set and isFirst wraps the sequence to 0, OverAni is queued before clip 0.
    /// </summary>
    public bool isOver;
    public AnimationClip OverAni;
    private float maxScale;//最大缩放
    private float minscale;//最小缩放

    /// <summary>
    /// 缩放函数 
    /// </summary>
    /// <param name="oP1">上一次触摸屏幕的第一个点坐标</param>
    /// <param name="oP2">上一次触摸屏幕的第二个点坐标</param>
    /// <param name="nP1">这一次触摸屏幕的第一个点坐标</param>
    /// <param name="nP2">这一次触摸屏幕的第二个点坐标</param>
    /// <returns>true表示放大，false表示放小</returns>
    bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        // Compares finger separation before and after the step: old points (0,0) and (3,4) give 5,
        // new points (0,0) and (6,8) give 10, so the result is true. Equal lengths return false
        // and count as shrinking.
        float length1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float length2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (length1 < length2)
        {
            return true;
        }
        return false;
    }

    private Camera cam;
    private RaycastHit hit;

    #endregion

    #region 多点触控旋转
    /// <summary>
    /// Time.time of the last press that hit the model.
    /// </summary>
    private float ClickTime;
    /// <summary>
    /// Finger positions from the last recorded pinch step; they start at zero.
    /// </summary>
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;

    #endregion

}
