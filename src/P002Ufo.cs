/*
 * Drives a boss that wanders the screen on random bent paths, flies to a marker group to fire a
 * volley of projectiles along preset routes, and loses health when touched by objects whose names
 * start with "ball". Control cycles through RandomMove, then Bullet, then Update waiting for the
 * P002Fly list mBulletList to empty, then StartMove and RandomMove again. nextBulletTime counts
 * down the travel time left between volleys. A hit kills the movement tween, runs LoseOneLife and
 * restarts movement a second later through Invoke. At zero life, Die returns the boss to the local
 * position saved in Start and plays a timed defeat sequence before destroying it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Spine.Unity;
using UICore;




public class P002Ufo : MonoBehaviour
{
    P002Candy candy;
    public int UfoType;

    P002Fly pbase;
    P002Fly.FlyStatus flyStatus;
    GameObject ufoParent;
    GameObject levelGo;
    /// <summary>
    /// Awake copies this into leftLife, so the initializer on leftLife never takes effect. It must
    /// be above zero, because LoseOneLife divides by it.
    /// </summary>
    public int fullLife = 1;
    int leftLife = 5;

    UITexture progressSp;
    /// <summary>
    /// The bar width in pixels, read in Awake. LoseOneLife uses it to move the particle to the
    /// bar's shrinking edge.
    /// </summary>
    int progressWidth;
    ParticleSystem mHealthdownParticle;

    public float normalSpeed = 1f;
    public float speedMultipleMin = 1f;
    public float speedMultipleMax = 1f;
    /// <summary>
    /// Seconds of travel left before the next volley. RandomMove subtracts each leg's duration, and
    /// StartMove reseeds the value.
    /// </summary>
    public float nextBulletTime = 2f;

    public float bulletSpeed = 5f;

    /// <summary>
    /// Alternates on each volley between the HitObstacle and NoHitObstacle groups, starting with
    /// HitObstacle.
    /// </summary>
    bool mNextBulletIsHit = true;

    SkeletonAnimation mUfoSkeleton;
    /// <summary>
    /// Stop makes hits and candy contact do nothing. Bullet makes Update poll for the end of the
    /// volley.
    /// </summary>
    enum UfoStatus { Stop,RandomMove,Bullet,}
    UfoStatus ufoStatus;

    public static P002Ufo LoadUfo()
    {
        // Random.Range with int arguments excludes the upper bound, so ufoNo is 1, 2 or 3; in Battle
        // games the saved number replaces it.
        int ufoNo = UnityEngine.Random.Range(1,4);
        GameManager.GameInfo savedGameInfo = GameManager.Instance.GetGameInfo();
        if (savedGameInfo != null)
        {
            if (savedGameInfo.gameType == GameManager.GameType.Battle)
            {
                ufoNo = GameManager.Instance.p001UfoNo;
            }
        }
        
        GameObject ufoLayer = CandyUtils.FindGameObject("Art","ufo");
        GameObject ufoGo = Common.InstantiateDump("UI/P002Fly2/Prefabs/Ufo" + ufoNo, ufoLayer);
        ufoGo.transform.localScale = Vector3.one * 1f;
        ufoGo.name = "UfoBoss";
        return ufoGo.GetComponent<P002Ufo>();
    }

    void Awake()
    {
        progressSp = CandyUtils.FindGameObject("UI Root","bar").GetComponent<UITexture>();
        progressSp.fillAmount = 1;
        progressWidth = progressSp.width;

        mHealthdownParticle = CandyUtils.FindGameObject("UI Root","healthdown").GetComponent<ParticleSystem>();
        // Places the particle at x = width/2, the value LoseOneLife's edge formula gives at full
        // health.
        mHealthdownParticle.transform.localPosition = new Vector3(progressWidth/2,0,0);
        mHealthdownParticle.Stop();

        leftLife = fullLife;

        UISprite ufoiconSp = CandyUtils.FindGameObject("UI Root","ufoicon").GetComponent<UISprite>();
        ufoiconSp.spriteName = "ufoicon" + this.UfoType;
        ufoiconSp.MakePixelPerfect();

        candy = CandyUtils.FindGameObject("Art","candy").GetComponent<P002Candy>();
    }

    // Use this for initialization
    void Start()
    {
        pbase = GameObject.Find("PBase").GetComponent<P002Fly>();
        flyStatus = pbase.currentStatus;
        ufoParent = this.gameObject;
        mUfoSkeleton = this.gameObject.GetComponent<SkeletonAnimation>();

        levelGo = CandyUtils.FindGameObject("Art", "Level");

        // Die reads this saved position back to fly the boss home.
        DataManagerShortcuts.SaveCurrentLocalPosition(this.gameObject);
    }

    void RandomMove()
    {
        ufoStatus = UfoStatus.RandomMove;
        Vector3 vStart = ufoParent.transform.position;
        var startViewport = Camera.main.WorldToViewportPoint(vStart);
        var targetViewport = new Vector3(UnityEngine.Random.Range(0.1f, 0.9f), UnityEngine.Random.Range(0.1f, 0.9f), startViewport.z);
        var vEnd = Camera.main.ViewportToWorldPoint(targetViewport);
        vEnd.z = 0;
        float distance = Vector3.Distance(vEnd,vStart);
        // Targets within 0.1 units are redrawn by recursion until one lies farther away.
        if (distance <= 0.1f)
        {
            RandomMove();
            return;
        }

        float speed = this.normalSpeed * UnityEngine.Random.Range(this.speedMultipleMin, this.speedMultipleMax);
        // For example, a distance of 4 with normalSpeed 1 and a multiplier of 2 gives a speed of 2
        // and a leg of 2 s.
        float time = distance/speed;
        // The leg time is deducted before the tween starts, so the completion callback sees the
        // reduced budget.
        nextBulletTime -= time;

        // The midpoint is pushed up to 1 unit in positive x and y, which bends the leg into two
        // straight segments.
        Vector3 mid = (vStart + vEnd)/2 + new Vector3(UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(0f,1f),0f);

        Vector3[] aPathVector = new Vector3[] { vStart, mid, vEnd };
        ufoParent.transform.DOPath(aPathVector, time, PathType.Linear, PathMode.Sidescroller2D, 10).
            OnComplete(()=>{
            if (nextBulletTime <= 0)
            {
                Bullet();
            }
            else
            {
                RandomMove();
            }
        }).SetEase (Ease.Linear);
    }

    

    public void StartMove()
    {
        // Keeps at least 3 s of wandering when a budget remains: 1.2 left becomes 3. A spent
        // budget, such as -0.5, gets a fresh random 5 to 8 s.
        if (nextBulletTime > 0)
        {
            if (nextBulletTime < 3)
                nextBulletTime = 3f;
        }
        else
        {
            nextBulletTime = UnityEngine.Random.Range(5f,8f);
        }

        mUfoSkeleton.state.SetAnimation(0,"aniFly",true);
        Common.PlaySoundEffect("P002:p002_1");

        RandomMove();
    }

    void StopMove()
    {
        ufoStatus = UfoStatus.Stop;
        // Killing without completing skips the pending OnComplete, so an interrupted leg never
        // chains into Bullet or RandomMove.
        ufoParent.transform.DOKill(false);
    }

    void Bullet()
    {
        GameObject obstacleNest;
        if (mNextBulletIsHit)
        {
            obstacleNest = CandyUtils.FindGameObject("Art","HitObstacle");
        }
        else
        {
            obstacleNest = CandyUtils.FindGameObject("Art","NoHitObstacle");
        }
        mNextBulletIsHit = !mNextBulletIsHit;

        var count = obstacleNest.transform.childCount;
        // Each child of the group is one volley pattern. Its children are the projectiles, and
        // each projectile's children are waypoints in order.
        int n = UnityEngine.Random.Range(0,count);
        Transform ballTans = obstacleNest.transform.GetChild(n);
        int bulletCount = ballTans.childCount;
        var vStart = ballTans.position;
        var distance = Vector3.Distance(vStart,ufoParent.transform.position);
        float speed = this.normalSpeed * UnityEngine.Random.Range(this.speedMultipleMin, this.speedMultipleMax);
        // Travel time to the pattern's position uses the same randomized speed as a wandering leg.
        float time = distance/speed;

        ufoParent.transform.DOMove(vStart,time,false).OnComplete(()=>{
            float maxDelay = 0;
            List<List<Vector3>> allPathListList = new List<List<Vector3>>();
            for (var i = 0; i < bulletCount; i++)
            {
                List<Vector3> pathList = new List<Vector3>();
                Transform arrowNest = ballTans.GetChild(i);
                var arrowCount = arrowNest.childCount;
                for (var k = 0; k < arrowCount; k++)
                {
                    pathList.Add(arrowNest.GetChild(k).position);
                }

                allPathListList.Add(pathList);

                // Each preview returns its own duration. The longest one becomes the shared start
                // delay, so every projectile launches after all previews finish.
                float delay = ShowBulletPath(pathList);
                maxDelay = Mathf.Max(maxDelay,delay);
            }

            mUfoSkeleton.state.SetAnimation(0,"aniReady",true);

            foreach(var pathList in allPathListList)
            {
                GameObject bulletGo = Common.InstantiateDump("UI/P002Fly2/Prefabs/ball" + UfoType, levelGo);
                bulletGo.transform.position = pathList[0];
                bulletGo.transform.localScale = Vector3.one * 1f;
                P002Bullet bpt = bulletGo.GetComponent<P002Bullet>();
                bpt.pathList = pathList;
                bpt.startDelayTime = maxDelay;
                bpt.StartMove();

                // Registered in the shared list so that Update can tell when every projectile is
                // gone.
                pbase.mBulletList.Add(bulletGo);
            }

            mUfoSkeleton.state.AddAnimation(0,"aniShoot",false,maxDelay);
            mUfoSkeleton.state.AddAnimation(0,"aniFly",true,maxDelay);

            // Set only after the projectiles are spawned and listed, so Update cannot see an empty
            // list too early.
            ufoStatus = UfoStatus.Bullet;
        });
    }

    /// <summary>
    /// Lays arrow sprites every 0.5 units along each segment and fades each one in 0.03 s after the
    /// previous one. All arrows fade out 2 s later and are then destroyed, and the method returns
    /// that total. Example: one segment 1.2 long gives arrows at 0.5, 1.0 and 1.2, so timeline is 3
    /// and the result is 2.09 s.
    /// </summary>
    float ShowBulletPath( List<Vector3> pathList)
    {
        int timeline = 0;
        List<GameObject> arrowList = new List<GameObject>();
        for (int k = 0; k < pathList.Count - 1; k++)
        {
            Vector3 v1 = pathList[k];
            Vector3 v2 = pathList[k + 1];
            Vector3 vDiff = v2 - v1;
            float angle = Mathf.Atan2(vDiff.y, vDiff.x) * Mathf.Rad2Deg;
            while (true)
            {
                // MoveTowards never overshoots, so the last arrow lands exactly on v2 and ends the
                // loop. The starting point itself gets no arrow.
                v1 = Vector3.MoveTowards(v1, v2, 0.5f);
                GameObject arrowGo = Common.InstantiateDump("UI/P002Fly2/Prefabs/arrow", levelGo);
                arrowGo.transform.position = v1;
                arrowGo.transform.localScale = Vector3.one * 1f;
                arrowGo.transform.rotation = Quaternion.Euler(0, 0, angle);
                Color newColor = arrowGo.GetComponent<SpriteRenderer>().color;
                newColor.a = 0;
                arrowGo.GetComponent<SpriteRenderer>().color = newColor;
                // Each arrow fades in to half alpha over 0.1 s, staggered by its place in the
                // sequence.
                DOTween.ToAlpha(()=>arrowGo.GetComponent<SpriteRenderer>().color, x=>arrowGo.GetComponent<SpriteRenderer>().color = x,0.5f,0.1f).SetDelay(timeline * 0.03f);
                timeline++;
                arrowList.Add(arrowGo);

                if (v1 == v2)
                {
                    break;
                }
            }

        }

        foreach(var arrowGo in arrowList)
        {
            // The fade-out starts 2 s after the last fade-in is scheduled, and each arrow is
            // destroyed when its fade ends.
            DOTween.ToAlpha(()=>arrowGo.GetComponent<SpriteRenderer>().color, x=>arrowGo.GetComponent<SpriteRenderer>().color = x,0f,0.3f).SetDelay(timeline * 0.03f + 2).OnComplete(()=>{
                UnityEngine.Object.Destroy(arrowGo);
            });
        }

        float time = timeline * 0.03f + 2;

        Common.PlaySoundEffect("P002:p002_ballhint",0,false,0.7f);
        Common.PlaySoundEffect("Candy:p002_vo02");


        Sequence sequence = DOTween.Sequence ();
        // Stops the hint sound 0.3 s before the preview's end.
        sequence.AppendInterval (time - 0.3f); 
        sequence.AppendCallback (() => {
            Common.StopSoundEffect("P002:p002_ballhint");
        });

        return time;
    }

    void Update()
    {
        if (ufoStatus == UfoStatus.Bullet)
        {
            // Destroyed objects compare equal to null in Unity. At most one entry is removed per
            // frame, so the list drains over several frames.
            for(var i = 0 ; i < pbase.mBulletList.Count ; i++)
            {
                if (pbase.mBulletList[i] == null)
                {
                    pbase.mBulletList.RemoveAt(i);
                    break;
                }
            }


            if (pbase.mBulletList.Count == 0)
            {
                // StartMove leads into RandomMove, which leaves the Bullet status, so this fires
                // once per volley.
                StartMove();
            }
        }
    }

    void LoseOneLife()
    {
        leftLife --;
        mUfoSkeleton.state.SetAnimation(0,"aniHit",true);
        Common.PlaySoundEffect("UFO:hit");

        // For example, with fullLife 5 and leftLife 3 the fraction is 0.6.
        float percentageLeft = 1f * leftLife/fullLife;

        DOTween.To(()=>progressSp.fillAmount,x=>progressSp.fillAmount = x,percentageLeft,0.3f).SetEase(Ease.Linear);
        mHealthdownParticle.Play();
        // With a width of 200: a fraction of 0.6 gives 100 - 80 = 20, and a fraction of 0 gives
        // -100, the bar's left end.
        float xMax = (progressWidth/2f) - (1- percentageLeft) * progressWidth;
        mHealthdownParticle.transform.DOLocalMove(new Vector3(xMax,0,0),0.3f,false).SetEase(Ease.Linear).OnComplete(()=>{
            mHealthdownParticle.Stop();
        });

        // Each hit has a 20% chance to request an in-game photo.
        if (UnityEngine.Random.Range (0, 100) < 20) {
            if(pbase.CheckCanTakePhoto())
            {
                pbase.TakePhotoInGame ();
            }
        }

        if (leftLife <= 0)
        {
            // Cancels a restart still pending from an earlier hit, so a dead boss does not start
            // moving again.
            CancelInvoke("StartMove");
            this.StopMove();
            this.Die();
        }
    }
    void Die()
    {
        if (pbase.CheckCanTakePhoto ()) {
            pbase.TakePhotoInGame ();
        }
        pbase.SetSceneTouchEnable(false);
        // Disabling the collider stops further triggers during the defeat sequence.
        gameObject.GetComponent<Collider2D>().enabled = false;
        mUfoSkeleton.state.SetAnimation(0,"aniShake",true);
        Common.PlaySoundEffect("P002:p002_ufobreak");
        Common.PlaySoundEffect("UFO:die");

        float distance = Vector3.Distance(this.gameObject.transform.localPosition,DataManagerShortcuts.GetSavedLocalPositon(this.gameObject));
        // Uses the base speed, with no random multiplier.
        float speed = this.normalSpeed;
        float time = distance/speed;

        candy.BackToStart();


        this.gameObject.transform.DOLocalMove(DataManagerShortcuts.GetSavedLocalPositon(this.gameObject),time,false).OnComplete(()=>{

            var seqq = DOTween.Sequence();
            seqq.AppendInterval(2);
            seqq.AppendCallback(()=>{
                Common.PlaySoundEffect("P002:p002_down");
                Common.StopSoundEffect("P002:p002_ufobreak");
            });
            // After a 2 s pause, the boss sinks 6 units over 2 s.
            seqq.Append(this.gameObject.transform.DOBlendableLocalMoveBy(new Vector3(0,-6,0),2f,false));
            seqq.AppendCallback(()=>{
            });

            // Runs alongside seqq. At 3 s the explosion appears near the end of the sink, at 5 s
            // the finish effects play, and at 6 s the boss is destroyed.
            var seqq2 = DOTween.Sequence();
            seqq2.AppendInterval(3);
            seqq2.AppendCallback(()=>{
                Common.PlaySoundEffect("P002:p002_ufoboom");
                ParticleSystem explodeParticle = CandyUtils.ShowParticles("Particles/p002_ufobreak", GameObject.Find("Art/Game/ufo"));
                explodeParticle.transform.localPosition = new Vector3(0,-6.17f,0);
                CandyUtils.FindGameObject("Art","icecream").SetActive(true);
                candy.FlyHappy();
            });
            seqq2.AppendInterval(2);
            seqq2.AppendCallback(()=>{
                CandyUtils.ShowParticles("Particles/Finish", GameObject.Find("Art"));
                Common.PlaySoundEffect("Effect:finish");
                Common.PlaySoundEffect("Common:win");
                candy.MoveOut();
            });
            seqq2.AppendInterval(1f);
            seqq2.OnComplete(()=>{
                pbase.ShowSuccessEffect();
                UnityEngine.Object.Destroy(this.gameObject);
            });
        });
    }

    void OnTriggerEnter2D(Collider2D collision)
    {

        Debug.Log("ufo OnTriggerEnter2D:" + collision.gameObject.name);
        GameObject go = collision.gameObject;
        string objName = go.name;
        // A ball is always handed to BulletBomb and makes its sound. It costs a life only while
        // the boss is moving.
        if(objName.StartsWith("ball"))
        {
            pbase.BulletBomb(go);
            Common.PlaySoundEffect("P002:p002_hitufo");
            if (ufoStatus == UfoStatus.Stop)
            {
                return;
            }
            StopMove();
            LoseOneLife();
            if (leftLife > 0)
            {
                // Movement resumes after 1 s unless that hit was fatal.
                Invoke("StartMove",1f);
            }
        }
        else if(objName.StartsWith("candy"))
        {
            if (ufoStatus ==  UfoStatus.Stop)
            {
                return;
            }
            // Candy contact pauses the boss for 1 s with a laugh and costs no life.
            Happy();
            StopMove();
            Invoke("StartMove",1f);
        }
    }

    public void Happy()
    {
        mUfoSkeleton.state.SetAnimation(0,"aniHappy",true);
        Common.PlaySoundEffect("UFO:laugh");
    }

}
