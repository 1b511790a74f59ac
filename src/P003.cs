/*
 * Runs a timed ghost-shooting round in waves. Each entry of m_Config describes one wave, and
 * m_CurrentWave (1-based) selects it. CreateGhosts spawns ghosts that pop in over time, and
 * GhostBehaviour gives each one a lifetime. Touches go to OnGhostTouchBegan, which fires the two
 * rays drawn every frame by Update. Both the lifetime expiry and the kill path count down
 * m_GhostCount, and whichever reaches zero starts the next wave or finishes the game. The score is
 * kept only as the text of the m_UI_Number label.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class P003 : PBase
{
    public bool isDebug=false;

    /// <summary>
    /// Settings for one wave: how many ghosts spawn, how many of them are masked, the largest
    /// random spawn delay, each ghost's lifetime in seconds, and the pause before the next wave.
    /// </summary>
    [Serializable]
    public struct ConfigInfo
    {
        public int ghostAmount;
        public int maskAmount;
        public float appearRamdomTime;
        public float durationTime;
        public float delayTime;
    }

    [SerializeField]
    public List<ConfigInfo> m_Config;
    public GameObject m_GameNode;
    public GameObject m_Candy;
    public GameObject m_RayFollowerL;
    public GameObject m_RayFollowerR;
    public GameObject m_RayEndPoint1;
    public GameObject m_RayEndPoint2;
    /// <summary>
    /// Spawn-point parents, which ghosts are instantiated under. OnGhostTouchBegan parses a number
    /// from each parent's name to pick the shoot animation, and wave one uses index 4, so the list
    /// needs at least five entries.
    /// </summary>
    public List<Transform> m_GhostPostionTransfomList;
    /// <summary>
    /// Ghosts of the current wave not yet killed or expired. It is set to the spawn count in
    /// CreateGhosts and is never decremented below zero.
    /// </summary>
    public int m_GhostCount;
    public GameObject m_UI_Start;
    public GameObject m_UI_Finish;
    public GameObject m_UI_Number;
    private Texture2D m_ScreenShotTex;
    public GameObject m_HintMask;

    /// <summary>
    /// 1-based, so m_Config[m_CurrentWave - 1] is the active wave's config.
    /// </summary>
    private int m_CurrentWave = 1;
    
    protected override PageNumber GetPageNum()
    {
        return PageNumber.P003;
    }

    protected override void SuperAwake()
    {
        base.SuperAwake();
        // Resets the score label to "0" so the later int.Parse calls in GainScore and OutData
        // always see a number.
        InitSceneData();
        if (!isDebug)
        {
            InData();
        }
    }

    protected override void SuperStart()
    {
        base.SuperStart();
        InitGameObjects();
        // Timeline: the voice line plays at about 2.87s. UIStart runs at about 5.87s, and Invoke
        // starts the first wave 1.5s after that, at about 7.37s. The flyout sound plays
        // immediately.
        DOTween.Sequence()
            .AppendInterval(3.0666666f-0.2f)
            .AppendCallback(() =>
            {
                Common.PlaySoundEffect("Candy:p003_vo01");
            })
            .AppendInterval(3)
            .AppendCallback(() =>
            {
                UIStart();
                Invoke("CreateGhosts", 1.5f);
            });
        Common.PlaySoundEffect("P001:p001_flyout");

    }
    protected override void SuperDestroy()
    {
        base.SuperDestroy();
    }

    protected override void OnFinishLoading()
    {
        base.OnFinishLoading();
    }

    //Init Scene Data
    private void InitSceneData()
    {
        InitUIData();
    }

    private void InData()
    {
    }

    private void OutData()
    {
        // The score is read back from the label text, since there is no separate counter field.
        UILabel uiLabel = m_UI_Number.GetComponent<UILabel>();
        int score = int.Parse(uiLabel.text);
        Singleton<GameManager>.Instance.P003Score += score;

        WJUtils.UmengEvent("p003hitghost",  score.ToString());
    }

    private void InitGameObjects()
    {
    }

    private void PlayAnimation(GameObject target, string name, TweenCallback callback = null)
    {
        // Reparenting under m_GameNode marks the ghost as killed. GhostBehaviour checks for that
        // parent and skips fading or destroying it a second time, and the collider is disabled so
        // the dying ghost cannot be hit again.
        if (name == "DestoryGhostAnimation")
        {
            Debug.Log("DestoryGhostAnimation");
            target.transform.parent = m_GameNode.transform;
            target.GetComponent<BoxCollider2D>().enabled = false;
            var spine = target.GetComponent<Spine.Unity.SkeletonAnimation>();
            spine.state.ClearTracks();
            var die = spine.state.SetAnimation(0,"aniDie", false);
            die.Complete += delegate(Spine.TrackEntry trackEntry)
            {
                GameObject.Destroy(target);
            };
            Common.PlaySoundEffect("Effect:p003_ghostDie");


            Material mat1 = target.GetComponent<MeshRenderer>().material;
            // The alpha fade runs alongside the die animation. Destruction waits for the
            // animation's Complete event, not for this tween.
            var tw = DOTween.To(()=>mat1.color, x=> mat1.color = x, new Color(1,1,1,0), 1.0f)
                .SetEase(Ease.Linear);
        }
        else if (name == "DestoryMaskAnimation")
        {
            Debug.Log("DestoryMaskAnimation");
            // Moving the mask out of maskNode leaves the ghost with no mask child, so the next
            // touch on it takes the kill branch and the lifetime fade skips the mask.
            target.transform.parent = m_GameNode.transform;
            var spine = target.GetComponent<Spine.Unity.SkeletonAnimation>();
            var destory = spine.state.SetAnimation(0,"aniMaskbroke", false);
            // Plays the break animation at three times normal speed.
            destory.TimeScale = 3;
            destory.Complete += delegate(Spine.TrackEntry trackEntry)
            {
                GameObject.Destroy(target);
            };
        }
        else if (name == "GhostScare")
        {
            Debug.Log("GhostScare");
            var spine = target.GetComponent<Spine.Unity.SkeletonAnimation>();
            spine.state.SetAnimation(0,"aniScare", false);

            // Queued after the scare animation, so the ghost returns to its idle loop once the
            // scare finishes.
            AddRandomIdelAnimation(spine);
        }
    }

    void GameFinishFunc()
    {
        // When isDebug is set, the score is not written out and FinishGame is not called.
        DOTween.Sequence().AppendInterval(2).AppendCallback(() =>
        {
            if (!isDebug)
            {
                OutData();
                FinishGame();
            }
        });
    }

    private void AddRandomIdelAnimation(Spine.Unity.SkeletonAnimation sk)
    {
        if (sk != null)
        {
            Spine.TrackEntry track=null;
            // Random.Range with ints excludes the upper bound, so index is 1..10. Values 1–3 (30%)
            // pick the laugh animation and 4–10 (70%) pick the flow animation.
            int index = UnityEngine.Random.Range(1, 11);
            if (index >= 1 && index <= 3)
            {
                track = sk.state.AddAnimation(0,"aniLaugh", false,
                    0);
            }
            else
            {
                track = sk.state.AddAnimation(0, "aniFlow", false,
                    0);
            }

            // Each completion queues another random idle, so the loop continues until the tracks
            // are cleared or the skeleton is destroyed. This is event chaining, not stack
            // recursion.
            track.Complete += delegate(Spine.TrackEntry track1) { AddRandomIdelAnimation(sk); };    
        }
        
    }

    private void InitUIData()
    {
        UILabel uiLabel = m_UI_Number.GetComponent<UILabel>();
        uiLabel.text = "0";
    }

    private void DisplayRayL(GameObject targetParent, Vector3 worldPosition1, Vector3 worldPosition2)
    {
        // The ray sprite is created lazily under targetParent on first use and found by name
        // afterwards. OnGhostTouchBegan finds it by the same name.
        Transform rayT = targetParent.transform.Find("rayL");
        if (rayT == null)
        {
            var prefab = Resources.Load<GameObject>("UI/P003Ghost1/Prefabs/rayL");
            var rayGo = GameObject.Instantiate(prefab, targetParent.transform, false);
            rayGo.name = "rayL";
            rayT = rayGo.transform;
        }

        SpriteRenderer rayRenderer = rayT.GetComponent<SpriteRenderer>();

        Vector3 baseScale = new Vector3(1f / rayRenderer.sprite.texture.width,
            1f / rayRenderer.sprite.texture.height, 1);

        // Both ends are converted into targetParent's local space so position and length match its
        // scale. Rotation, however, is assigned in world space through eulerAngles.
        Vector3 point1 = targetParent.transform.InverseTransformPoint(worldPosition1);
        Vector3 point2 = targetParent.transform.InverseTransformPoint(worldPosition2);
        rayT.localPosition = (point1 + point2) / 2;
        Vector3 offset = point2 - point1;
        float magnitude = offset.magnitude;
        // The x scale works out to 1. The y scale stretches the sprite to the endpoint distance,
        // e.g. a 20px-tall texture and a distance of 2 gives 2 * 100 / 20 = 10. A zero distance
        // gives a y scale of 0, so the ray is invisible.
        rayT.localScale = new Vector3(baseScale.x * rayRenderer.sprite.texture.width,
            baseScale.y * magnitude * 100, 1);
        // Vector3.Angle is unsigned (0..180), so the sign of offset.y picks the direction, and the
        // sprite's up axis ends up along offset. For offset (1,1): 45 - 90 = -45. For (0,1): 0.
        // For (-1,0): 180 - 90 = 90, and Mathf.Sign(0) is 1.
        float z = (Vector3.Angle(Vector3.right, offset) - 90f) * Mathf.Sign(offset.y);
        rayT.eulerAngles = new Vector3(0, 0, z);
    }
    
    private void DisplayRayR(GameObject targetParent, Vector3 worldPosition1, Vector3 worldPosition2)
    {
        Transform rayT = targetParent.transform.Find("rayR");
        if (rayT == null)
        {
            var prefab = Resources.Load<GameObject>("UI/P003Ghost1/Prefabs/rayR");
            var rayGo = GameObject.Instantiate(prefab, targetParent.transform, false);
            rayGo.name = "rayR";
            rayT = rayGo.transform;
        }

        SpriteRenderer rayRenderer = rayT.GetComponent<SpriteRenderer>();

        Vector3 baseScale = new Vector3(1f / rayRenderer.sprite.texture.width,
            1f / rayRenderer.sprite.texture.height, 1);

        Vector3 point1 = targetParent.transform.InverseTransformPoint(worldPosition1);
        Vector3 point2 = targetParent.transform.InverseTransformPoint(worldPosition2);
        rayT.localPosition = (point1 + point2) / 2;
        Vector3 offset = point2 - point1;
        float magnitude = offset.magnitude;
        rayT.localScale = new Vector3(baseScale.x * rayRenderer.sprite.texture.width,
            baseScale.y * magnitude * 100, 1);
        float z = (Vector3.Angle(Vector3.right, offset) - 90f) * Mathf.Sign(offset.y);
        rayT.eulerAngles = new Vector3(0, 0, z);
    }

    private void CreateGhosts()
    {
        // Throws if m_CurrentWave exceeds m_Config.Count. Callers only increment it while it is
        // below the count.
        var config = m_Config[m_CurrentWave-1];


       var spawnPoints = HfUtils.GetRandomListFromList(m_GhostPostionTransfomList, config.ghostAmount);
        if (m_CurrentWave == 1)
        {
            // Wave one ignores ghostAmount and always uses the single spawn point at index 4. That
            // is the ghost the first-play hint points at.
            spawnPoints = new List<Transform>() {m_GhostPostionTransfomList[4]};
        }
        

        // Masked ghosts are a subset of this wave's spawn points, chosen before any spawn happens.
        var maskedSpawnPoints = HfUtils.GetRandomListFromList(spawnPoints, config.maskAmount);

        // Set to the number of planned ghosts before any of them appear, so kills and expiries
        // count down from the full wave size.
        m_GhostCount = spawnPoints.Count;
        foreach (var position in spawnPoints)
        {
            // Each ghost appears after its own random delay in [0, appearRamdomTime]. The shared
            // "CreateGhosts" id lets the kill path cancel spawns that are still pending.
            DOTween.Sequence().AppendInterval(UnityEngine.Random.Range(0, config.appearRamdomTime))
                .AppendCallback(() =>
                {
                    
                    // The appear sound plays only once the first-play key exists. The pop-in
                    // handler below saves that key, so the hinted first ghost appears silently.
                    if (DataManager.instance.ContainsGlobleData("IsFirstPlay_P003"))
                    {
                        Common.StopSoundEffect("P003:p003_ghostNormalAppear");
                        Common.PlaySoundEffect("P003:p003_ghostNormalAppear");
                    }

                    // Integer range 1..6, which picks both the ghost prefab and its matching
                    // particle prefab.
                    int index = UnityEngine.Random.Range(1, 7);
                    var ghost = GameObject.Instantiate(
                        Resources.Load<GameObject>("UI/P003Ghost1/Prefabs/ghost" + index.ToString()),
                        position,
                        false);
                    if (maskedSpawnPoints.Contains(position))
                    {
                        var mask = GameObject.Instantiate(
                            Resources.Load<GameObject>("UI/P003Ghost1/Prefabs/ghostmask"),
                            ghost.transform.Find("maskNode"),
                            false);
                        var spine = mask.GetComponent<Spine.Unity.SkeletonAnimation>();
                        
                        // Picks one of six skins, "skin01".."skin06". Initialize(true) rebuilds
                        // the skeleton so the new skin is applied.
                        spine.initialSkinName = "skin0" + UnityEngine.Random.Range(1, 7);
                        spine.Initialize(true);
                    }

                    var ghostSpine = ghost.GetComponent<Spine.Unity.SkeletonAnimation>();
                    ghostSpine.state.ClearTracks();
                    AddRandomIdelAnimation(ghostSpine);
                    // The collider stays off while the ghost scales up from zero and is enabled in
                    // the tween's completion, so a ghost cannot be shot mid pop-in.
                    ghost.GetComponent<BoxCollider2D>().enabled = false;

                    var popInTime = 0.4f;
                    ghost.transform.localScale = Vector3.zero;
                    var tweener = ghost.transform.DOScale(Vector3.one, popInTime);
                    tweener.onComplete += delegate()
                    {
                        ghost.GetComponent<BoxCollider2D>().enabled = true;

                        // Happens only once: the key is saved before the hint is shown, so later
                        // waves and sessions skip the hint.
                        if (m_CurrentWave == 1 && !DataManager.instance.ContainsGlobleData("IsFirstPlay_P003"))
                        {
                            DataManager.instance.SaveGlobleData("IsFirstPlay_P003", true);
                            ShowMaskHint(ghost);
                            Common.PlaySoundEffect("Candy:p003_vo02");
                        }
                    };

                    var particle = GameObject.Instantiate(
                        Resources.Load<GameObject>("Particles/p003_ghostIn" + index.ToString()),
                        m_GameNode.transform,
                        false);
                    particle.transform.position = ghost.transform.position;
                    particle.GetComponent<ParticleSystem>().Play();

                    GameObject.Destroy(particle, 2);

                    // The lifetime timer starts when the ghost appears, not when the wave starts.
                    GhostBehaviour(ghost);
                    var t = TouchEventTrigger.GetTrigger(ghost);
                    t.onTouchBegan += OnGhostTouchBegan;
                })
                .SetId("CreateGhosts");
        }

        // On the last wave the photo is timed for appearRamdomTime + 0.4, the latest spawn delay
        // plus the pop-in time.
        if (CheckCanTakePhoto() && m_CurrentWave == m_Config.Count)
        {
            DOTween.Sequence().AppendInterval(config.appearRamdomTime+0.4f)
                .AppendCallback(() =>
                {
                    TakePhotoInGame();
                });
        }
    }

    //鬼魂延时资源回收
    private void GhostBehaviour(GameObject ghost)
    {
        // Reads the config at call time. When a mask hit restarts the timer, the current wave's
        // durationTime applies again.
        var config = m_Config[m_CurrentWave-1];
        var fadeTime = 0.4f;
        // With durationTime 3 and fadeTime 0.4, the fade starts at 2.6s and the ghost is destroyed
        // at 3.0s. A durationTime below 0.4 gives a negative first interval.
        var seq = DOTween.Sequence()
            .AppendInterval(config.durationTime - fadeTime)
            .AppendCallback(() =>
            {

                //移动+消失 fade效果
                if (ghost != null && ghost.transform.parent != m_GameNode.transform)
                {
                    ghost.GetComponent<BoxCollider2D>().enabled = false;
                    ghost.transform.DOLocalMoveX(-1.0f, fadeTime).SetEase(Ease.OutSine);
                    Material mat1 = ghost.GetComponent<MeshRenderer>().material;
                    var tw = DOTween.To(()=>mat1.color, x=> mat1.color = x, new Color(1,1,1,0), fadeTime)
                        .SetEase(Ease.Linear);
                    var maskNode = ghost.transform.Find("maskNode");
                    // A mask still attached fades with the ghost. A broken mask has already been
                    // moved out of maskNode.
                    if (maskNode.childCount > 0)
                    {
                        var mask = maskNode.GetChild(0);
                        Material mat2 = mask.GetComponent<MeshRenderer>().material;
                        var tw2 = DOTween.To(()=>mat2.color, x=> mat2.color = x, new Color(1,1,1,0), fadeTime)
                            .SetEase(Ease.Linear);
                    }
                }
            })
            .AppendInterval(fadeTime)
            .AppendCallback(() =>
            {
                if (ghost != null && ghost.transform.parent != m_GameNode.transform)
                {
                    GameObject.Destroy(ghost);
                    //修正计数不对的情况
                    if (m_GhostCount > 0)
                    {
                        m_GhostCount--;
                        if (m_GhostCount == 0)
                        {
                            // This expiry path also plays the finish particles, the win sound and,
                            // in Battle games, an extra voice line. The kill path in
                            // OnGhostTouchBegan does not.
                            DOTween.Sequence().AppendInterval(config.delayTime)
                                .AppendCallback(() =>
                                {
                                    if (m_CurrentWave < m_Config.Count)
                                    {
                                        m_CurrentWave++;
                                        CreateGhosts();
                                    }
                                    else
                                    {
                                        Debug.Log("Finished");
                                        UIFinish();
                                        GameFinishFunc();
                                        CandyUtils.ShowParticles("Particles/finish", GameObject.Find("Art"), 0, true);
                                        Common.PlaySoundEffect("Common:win");

                                        if (Singleton<GameManager>.Instance.GetGameInfo().gameType == GameManager.GameType.Battle)
                                        {
                                            Common.PlaySoundEffect("Candy:p003_vo03");
                                        }
                                        

                                    }
                                });
                        }
                    }


                }
            })
            .SetId("GhostBehaviour");
        // Stored on the ghost so StopGhostBehaviour can find and kill this specific sequence.
        DataManagerShortcuts.SaveUserData(ghost, "GhostBehaviourSeq", seq);
    }

    //停止鬼魂延时资源回收
    private void StopGhostBehaviour(GameObject ghost)
    {
        // The cast and Kill assume GhostBehaviour has already run for this ghost, which it does in
        // the spawn callback before the touch handler is attached.
        var seq = (Sequence) DataManagerShortcuts.GetUserData(ghost, "GhostBehaviourSeq");
        seq.Kill();
    }

    private void Update()
    {
        // While no "Ray" tween runs, the endpoints sit on the followers, so both rays have zero
        // length and are hidden by the scaling in DisplayRayL/DisplayRayR.
        if (!DOTween.IsTweening("Ray"))
        {
            m_RayEndPoint1.transform.position = m_RayFollowerL.transform.position;
            m_RayEndPoint2.transform.position = m_RayFollowerR.transform.position;
        }

        DisplayRayL(m_Candy.transform.parent.gameObject, m_RayFollowerL.transform.position,
            m_RayEndPoint1.transform.position);
        DisplayRayR(m_Candy.transform.parent.gameObject, m_RayFollowerR.transform.position,
            m_RayEndPoint2.transform.position);
    }

    void OnGhostTouchBegan(GameObject go, TouchEventData data)
    {
        Common.StopSoundEffect("P003:p003_laser");
        Common.PlaySoundEffect("P003:p003_laser");
        // Killing running "Ray" tweens first lets a rapid second touch restart the shot from the
        // followers instead of from a half-moved tip.
        DOTween.Kill("Ray");
        m_RayEndPoint1.transform.position = m_RayFollowerL.transform.position;
        m_RayEndPoint2.transform.position = m_RayFollowerR.transform.position;
        Vector3 v = data.worldPosition;
        var tw1 = m_RayEndPoint1.transform.DOMove(v, 0.03f)
            .SetId("Ray");
        var tw2 = m_RayEndPoint2.transform.DOMove(v, 0.03f)
            .SetId("Ray");

        var rayL = m_Candy.transform.parent.Find("rayL");
        var rayR = m_Candy.transform.parent.Find("rayR");
        var rendererL = rayL.GetComponent<SpriteRenderer>();
        var rendererR = rayR.GetComponent<SpriteRenderer>();
        rendererL.color = Color.white;
        rendererR.color = Color.white;
        var tw3 = DOTween.To(()=>rendererL.color, x=> rendererL.color = x, new Color(1,1,1,0), 0.5f).SetId("Ray");
        var tw4 = DOTween.To(()=>rendererR.color, x=> rendererR.color = x, new Color(1,1,1,0), 0.5f).SetId("Ray");
        // Each ray's tip reaches the touch point in 0.03s and then its sprite fades out over 0.5s.
        // The fade tweens are nested into sequences so they start after the move.
        DOTween.Sequence().Append(tw1).Append(tw3).SetId("Ray");
        DOTween.Sequence().Append(tw2).Append(tw4).SetId("Ray");
        
        // The ghost's parent is its spawn point, so the number in that point's name picks the
        // shoot animation: 0–2 gives shoot3, 3–5 gives shoot2, anything else gives shoot1.
        int number = HfUtils.GetNumberIntFromString(go.transform.parent.name);
        if (number >= 0 && number <= 2)
        {
            m_Candy.GetComponent<Animator>().SetTrigger("shoot3");
        }
        else if(number >= 3 && number <= 5)
        {
            m_Candy.GetComponent<Animator>().SetTrigger("shoot2");
        }
        else
        {
            m_Candy.GetComponent<Animator>().SetTrigger("shoot1");
        }

        if (go != null)
        {
            if (go.transform.Find("maskNode").childCount == 0)
            {
                Common.PlaySoundEffect("P003:p003_ghostHit");
                PlayAnimation(go, "DestoryGhostAnimation");
                //修正计数不对的情况
                if (m_GhostCount > 0)
                {
                    m_GhostCount--;
                    if (m_GhostCount == 0)
                    {

                        // Cancels spawn and lifetime sequences that are still pending when the
                        // wave is cleared by kills, so none of them also counts down or spawns
                        // into the next wave.
                        DOTween.Kill("CreateGhosts");
                        DOTween.Kill("GhostBehaviour");
                        DOTween.Sequence().AppendInterval(m_Config[m_CurrentWave-1].delayTime)
                            .AppendCallback(() =>
                            {
                                if (m_CurrentWave < m_Config.Count)
                                {
                                    m_CurrentWave++;
                                    CreateGhosts();
                                }
                                else
                                {
                                    Debug.Log("Finished");
                                    UIFinish();
                                    GameFinishFunc();
                                }
                            });
                    }
                }

                var particle = GameObject.Instantiate(
                    Resources.Load<GameObject>("Particles/p003_attack"),
                    m_GameNode.transform,
                    false);
                particle.transform.position = data.worldPosition;
                particle.GetComponent<ParticleSystem>().Play();

                GameObject.Destroy(particle, 2);
                

                GainScore();
            }
            else
            {
                Common.PlaySoundEffect("P003:p003_maskBreak");
                var mask = go.transform.Find("maskNode").GetChild(0);
                PlayAnimation(mask.gameObject, "DestoryMaskAnimation");
                PlayAnimation(go, "GhostScare");


                var particle = GameObject.Instantiate(
                    Resources.Load<GameObject>("Particles/p003_maskBreak"),
                    m_GameNode.transform,
                    false);
                particle.transform.position = data.worldPosition;
                particle.GetComponent<ParticleSystem>().Play();

                GameObject.Destroy(particle, 2);

                // A mask hit restarts the ghost's full lifetime, and the ghost stays in
                // m_GhostCount until it is killed or expires.
                StopGhostBehaviour(go);
                GhostBehaviour(go);
            }

            // CheckCanTakePhoto gates a chance-based in-game photo, delayed 0.1s after the hit.
            if (CheckCanTakePhoto() && HfUtils.RandomProbability(5, 100))
            {
                DOTween.Sequence().AppendInterval(0.1f)
                    .AppendCallback(() =>
                    {
                        TakePhotoInGame();
                    });
            }
        }
    }

    private void GainScore()
    {
        UILabel uiLabel = m_UI_Number.GetComponent<UILabel>();
        int number = int.Parse(uiLabel.text);
        number++;
        uiLabel.text = number.ToString();

        // The tone plays on every tenth point, e.g. going from 9 to 10.
        if (number % 10 == 0)
        {
            Common.PlaySoundEffect("Candy:tone");
        }
    }

    //Start UI动画
    private void UIStart()
    {
        m_UI_Start.SetActive(true);
    }

    private void UIFinish()
    {
        m_UI_Finish.SetActive(true);
    }

    private void ScreenShot(UnityAction<Texture2D> callback = null)
    {
        var screenShotGo = GameObject.Find("screenShot");
        var shot = screenShotGo.GetComponent<GameObjectScreenShot>();
        shot.ScreenShot(callback);
    }

    void ShowMaskHint(GameObject ghost)
    {
        var sp = m_HintMask.GetComponent<SpriteRenderer>();
        HfHintTools.ShowMaskHint(sp, ghost.transform.position, delegate
        {
            // Setting timeScale to 0 freezes the round while the hint is up. That includes the
            // Invoke and DOTween timers, which run on scaled time by default.
            float savedTimeScale = Time.timeScale;
            Time.timeScale = 0;

            var t = TouchEventTrigger.GetTrigger(sp.transform.Find("trigger").gameObject);
            // Replaces any earlier handlers on the hint trigger, so repeated hints do not stack
            // listeners.
            t.onTouchBegan = null;
            t.onTouchBegan += delegate(GameObject go, TouchEventData data)
            {
                if (ghost != null)
                {
                    Collider2D c = ghost.GetComponent<Collider2D>();
                    // Only a touch that lands inside the hinted ghost's enabled collider counts.
                    // Other touches on the mask are ignored and time stays frozen.
                    if (c.enabled && c.OverlapPoint(data.worldPosition))
                    {
                        OnGhostTouchBegan(ghost, data);
                        Time.timeScale = savedTimeScale;
                        HideMaskHint();
                        

                    }
                }
            };
        });
        
        
    }

    void HideMaskHint()
    {
        var sp = m_HintMask.GetComponent<SpriteRenderer>();
        HfHintTools.HideMaskHint(sp, null);
    }

    protected override void OnClickGoback()
    {
        base.OnClickGoback();
        // Restores normal time so leaving while the hint has time frozen does not carry the pause
        // to the next page.
        Time.timeScale = 1;
    }
}
