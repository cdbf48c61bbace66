/*
 * Generates the random layout of the next platform and drives the game's timed effects: bounce
 * speed, platform shrink and the world color palette. GetPosXmax and GetPositionYMove each return
 * one coordinate of a new platform, with ranges that widen as the spawn and platform counts grow,
 * and they keep scratch state in fields between calls. The DOTween tweens write into shared
 * GlobalVariable values and broadcast the platform scale through ListenerManager.onPlatformScale.
 * onGameStart starts the shrink, IncreaseScale pops platforms back to full size and then restarts
 * the shrink, and the fever events pause and resume the bounce-speed tween that DOTweenBounceSpeed
 * creates. aaColors is used as a rotating queue: each color change moves its front entry to the
 * back.
 */
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

namespace TalroDor.Boing
{
    public class FormulaHelper : MonoBehaviour {

        /// <summary>
        /// Stored in PlayerPrefs under "numberOfPlay" and read back as 0 when the key is absent.
        /// </summary>
        public static int numberOfPlay { get { return PlayerPrefs.GetInt("numberOfPlay", 0); } set { PlayerPrefs.SetInt("numberOfPlay", value); } }

        /// <summary>
        /// Caps the horizontal range in GetPosXmax at Mathf.Min(6, spawnPlatformCount / 1), so a
        /// count of 3 gives a range of 3.
        /// </summary>
        public int spawnPlatformCount = 0;

        public const  float minCountPosMax = 1;
        /// <summary>
        /// Sets the horizontal step limit to 3 + platformCount / 16.67. Both operands are promoted
        /// to float, so 50 platforms give 6. The limit reaches the 6.5 cap once the count passes
        /// about 58.
        /// </summary>
        public const float  minCountMaxMove = 50f/3f;
        public const  float maxMoveMax = 6.5f;
        void Awake()
        {
            // DOScaleTween unsubscribes itself when it runs, so the shrink starts once per game
            // start. IncreaseScale restarts it later.
            ListenerManager.onGameStart.AddListener(DOScaleTween);
            ListenerManager.onFeverModeStart.AddListener(OnFeverModeStart);
            ListenerManager.onFeverModeEnd.AddListener(OnFeverModeEnd);
        }

        void OnFeverModeStart()
        {
            tweenerSpeedBounce.Pause();
        }

        void OnFeverModeEnd()
        {
            tweenerSpeedBounce.Play();
        }

        void Start()
        {
            // 3.840428 is the same full scale that DOScaleAnim restores platforms to.
            ListenerManager.onPlatformScale.Invoke(3.840428f);

            InitListColor();
        }

        void OnDisable()
        {
            ListenerManager.onGameStart.RemoveListener(DOScaleTween);
        }

        void OnDestroy()
        {
            ListenerManager.onGameStart.RemoveListener(DOScaleTween);
            ListenerManager.onFeverModeStart.RemoveListener(OnFeverModeStart);
            ListenerManager.onFeverModeEnd.RemoveListener(OnFeverModeEnd);
        }

        void OnApplicationQuit()
        {
            ListenerManager.onGameStart.RemoveListener(DOScaleTween);
        }

        float posMax = 0;
        Platform pBefore = null;
        float posXBefore;
        float maxMove = 0;

        public float currentMaxMove;

        /// <summary>
        /// Draws a range L = min(6, spawnPlatformCount). When AAUtils.GetRandom100() is under 40,
        /// the x is a magnitude drawn between 1 and L with a random sign. Otherwise it is drawn
        /// between -L and L. Two later steps can override this draw.
        /// </summary>
        public float GetPosXmax(Queue<Platform> _listPlatform, Platform lastSpawnedPlatform, float positionY, int platformCount)
        {
            posMax = Mathf.Min(6, spawnPlatformCount / minCountPosMax);

            //LEFT / RIGHT
            if (AAUtils.GetRandom100() < 40)
            {
                if (AAUtils.GetRandom100() < 50)
                {
                    posMax = -1 * Util.GetRandomNumber(1, posMax);
                }
                else
                {
                    posMax = Util.GetRandomNumber(1, posMax);
                }
            }
            else
            {
                posMax = Util.GetRandomNumber(-posMax, posMax);
            }


            pBefore = null;
            // pBefore is the platform spawned two before the new one. It is used only when both it
            // and the last spawned platform are active in the hierarchy.
            if (lastSpawnedPlatform != null && lastSpawnedPlatform.lastSpawnPlatform != null && lastSpawnedPlatform.gameObject.activeInHierarchy && lastSpawnedPlatform.lastSpawnPlatform.gameObject.activeInHierarchy)
            {
                pBefore = lastSpawnedPlatform.lastSpawnPlatform;
            }

            // Applies only when the new y, truncated to int, is nonzero and pBefore sits higher.
            // The x is then set 2 to 3 units to either side of pBefore. A result at or beyond ±4
            // is redrawn on the opposite side. For example, pBefore.x = -2 with 2.5 subtracted
            // gives -4.5, so x becomes -2 plus a new draw.
            if (pBefore != null && (int)positionY != 0 && (int)pBefore.myPos.y > (int)positionY)
            {
                posXBefore = pBefore.myPos.x;
                if (AAUtils.GetRandom100() < 50)
                {
                    posMax = posXBefore - Util.GetRandomNumber(2, 3);
                }
                else
                {
                    posMax = posXBefore + Util.GetRandomNumber(2, 3);
                }

                if (posMax <= -4)
                {
                    posMax = posXBefore + Util.GetRandomNumber(2, 3);
                }

                if (posMax >= 4)
                {
                    posMax = posXBefore - Util.GetRandomNumber(2, 3);
                }
            }

            maxMove = 3 + (platformCount / minCountMaxMove);
            if (maxMove > maxMoveMax)
            {
                maxMove = maxMoveMax;
            }

            currentMaxMove = maxMove;

            // Limits the horizontal jump from pBefore. If the distance exceeds maxMove, x steps 1
            // to maxMove from pBefore toward the center. For example, pBefore.x = -3, x = 4 and
            // maxMove = 3.5 give a distance of 7, so x becomes -3 plus a draw between 1 and 3.5.
            if (pBefore != null && Mathf.Abs(posMax - pBefore.myPos.x) > maxMove)
            {
                if (pBefore.myPos.x < 0)
                {
                    posMax = pBefore.myPos.x + Util.GetRandomNumber(1, maxMove);
                }
                else
                {
                    posMax = pBefore.myPos.x - Util.GetRandomNumber(1, maxMove);
                }
            }

            return posMax;
        }

        /// <summary>
        /// Vertical moves are zero below 40 platforms. The upward amplitude factor reaches 1 at 165
        /// platforms and the downward factor at 540.
        /// </summary>
        int temporisationPlatformUpAndDown { get { return 40; } }

        //experience
        float minCountPlatformUp { get { return 125 ; } }
        float minCountPlatformDown { get { return 500; } }

        float _positionYMove;

        float rand;

        /// <summary>
        /// The direction is down when a draw between 0 and 20 is below positionY, so higher
        /// platforms are more likely to move down. The amplitude is a weighted tier draw multiplied
        /// by randomMax, which is capped at 1.
        /// </summary>
        public float GetPositionYMove(int platformCount, float positionY)
        {
            var dir = 1; //-1 down, 1 up

            if((Util.GetRandomNumber(0, 20)) < positionY )
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }

            float randomMax = 0;
            if (platformCount < temporisationPlatformUpAndDown)
            {
                randomMax = 0;
            }
            else
            {
                if (dir > 0)
                {
                    // The int difference is divided by a float property, giving a float. At 100
                    // platforms the factor is 60/125 = 0.48 upward and 60/500 = 0.12 downward.
                    randomMax = (platformCount - temporisationPlatformUpAndDown) / minCountPlatformUp;
                }
                else
                {
                    randomMax = (platformCount - temporisationPlatformUpAndDown) / minCountPlatformDown;
                }
            }

            if (randomMax > 1)
                randomMax = 1;

            _positionYMove = 0;

            // Tier thresholds on a 0–100 roll: under 5 draws 3–4, under 15 draws 2–3, under 30
            // draws 1–3, under 70 draws 0.5–1.5, and the rest draw 0.5–1.
            rand = AAUtils.GetRandom100();
            if (rand < 5)
            {
                _positionYMove = Util.GetRandomNumber(3, 4) * randomMax;
            }
            else if (rand < 15)
            {
                _positionYMove = Util.GetRandomNumber(2, 3) * randomMax;
            }
            else if (rand < 30)
            {
                _positionYMove = Util.GetRandomNumber(1, 3) * randomMax;
            }
            else if (rand < 70)
            {
                _positionYMove = Util.GetRandomNumber(0.5f, 1.5f) * randomMax;
            }
            else
            {
                _positionYMove = Util.GetRandomNumber(0.5f, 1) * randomMax;
            }

            return dir * _positionYMove;
        }

        /// <summary>
        /// Created by DOTweenBounceSpeed and shared with the fever handlers and
        /// UpgradeSpeedBounceWithContinue, which expect it to exist before they pause or play it.
        /// </summary>
        Tweener tweenerSpeedBounce;
        /// <summary>
        /// Pauses the main speed tween and ramps the speed linearly from 0.255 back to its value at
        /// call time over 20 seconds. It then resumes the main tween where it stopped. The ramp
        /// tween is not stored, so fever pause and resume act only on the main tween.
        /// </summary>
        public void UpgradeSpeedBounceWithContinue()
        {
            if(GlobalVariable.isRaceMode) return;
            tweenerSpeedBounce.Pause();
            var currentSpeed = GlobalVariable.currentSpeedBounceInSeconds;
            var newSpeed = DG.Tweening.DOVirtual.Float(0.255f, currentSpeed, 20, f => {
                GlobalVariable.currentSpeedBounceInSeconds = f;
            }).SetEase(Ease.Linear).OnComplete(()=> {
                tweenerSpeedBounce.Play();
            });
        }

        /// <summary>
        /// Skipped in race mode. Ramps the bounce time from 0.255 up to the maximum over
        /// bounceSpeedDecreaseTime and pins it at the maximum on completion.
        /// </summary>
        public void DOTweenBounceSpeed()
        {
            if(GlobalVariable.isRaceMode) return;
            tweenerSpeedBounce = DG.Tweening.DOVirtual.Float(0.255f, GlobalVariable.maxSpeedBounceInSeconds, GlobalVariable.bounceSpeedDecreaseTime, f => {
                GlobalVariable.currentSpeedBounceInSeconds = f;
            }).SetEase(Ease.Linear).OnComplete(()=> {
                GlobalVariable.currentSpeedBounceInSeconds = GlobalVariable.maxSpeedBounceInSeconds;
            });
        }

        /// <summary>
        /// Jumps the speed to the maximum and kills earlier camera tweens so the field-of-view
        /// tweens do not stack. FOV punches to 100 in 0.3 s, then eases to 70 over 2 s. After the
        /// same 0.3 s delay, the speed returns linearly to 0.255 over 2 s.
        /// </summary>
        public void DOTweenBounceSpeed_RaceMode()
        {
            if(tweenerSpeedBounce != null)
                tweenerSpeedBounce.Kill();
            
            GlobalVariable.currentSpeedBounceInSeconds = GlobalVariable.maxSpeedBounceInSeconds;
            Camera.main.DOKill();
            Camera.main.DOFieldOfView(100, 0.3f).SetEase(DG.Tweening.Ease.OutBack);
            Camera.main.DOFieldOfView(70, 2).SetDelay(0.3f).SetEase(DG.Tweening.Ease.Linear);
            tweenerSpeedBounce = DG.Tweening.DOVirtual.Float(GlobalVariable.maxSpeedBounceInSeconds, 0.255f, 2f, f => {
                GlobalVariable.currentSpeedBounceInSeconds = f;
            }).SetDelay(0.3f).SetEase(Ease.Linear).OnComplete(()=> {
                GlobalVariable.currentSpeedBounceInSeconds = 0.255f;
            });
        }

        void Reset()
        {
        }

        /// <summary>
        /// Multiplies the shrink duration in DOScaleTween.
        /// </summary>
        public float ratioScaleTimeForceLevelModeEndless = 1;

        /// <summary>
        /// Proxies GlobalVariable, so every reader of the shared scale sees the same value.
        /// </summary>
        public float currentScalePlatform
        {
            get
            {
                return GlobalVariable.currentScalePlatform;
            }
            set
            {
                GlobalVariable.currentScalePlatform = value;
            }
        }
        Tweener tweenerScale;
        List<Tweener> tweenerScaleAnimPlatform;
        /// <summary>
        /// Kills any pop animations still running, then shrinks the shared scale from its current
        /// value to 1.16 and broadcasts each step. With both ratios at 1, the shrink from 3.840428
        /// takes 26.5 s.
        /// </summary>
        public void DOScaleTween()
        {
            if (tweenerScaleAnimPlatform != null)
            {
                foreach (var tweenerAnimScale in tweenerScaleAnimPlatform)
                {
                    tweenerAnimScale.Kill();
                }
            }

            ListenerManager.onGameStart.RemoveListener(DOScaleTween);
            tweenerScale = DG.Tweening.DOVirtual.Float(currentScalePlatform, 1.16f, 26.5f * GlobalVariable.ratioSpeed * ratioScaleTimeForceLevelModeEndless, value =>
            {

                currentScalePlatform = value;
                ListenerManager.onPlatformScale.Invoke(currentScalePlatform);
            }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Stops the shrink and pops each active platform back to full size. tweenerScale is set by
        /// DOScaleTween, so the shrink must have started before this runs. With no active
        /// platforms, no animation is flagged last and the shrink is not restarted.
        /// </summary>
        public void IncreaseScale(Queue<Platform> listPlatform, Vector3 playerParentPosition, Material plateformMaterial, Material jumpEffectMaterial){
            MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact);
            MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.Success);

            DOWorldColorChange(listPlatform, playerParentPosition, plateformMaterial, jumpEffectMaterial);
            
            tweenerScale.Kill();
            if (tweenerScaleAnimPlatform != null)
            {
                foreach (var tweenerAnimScale in tweenerScaleAnimPlatform)
                {
                    tweenerAnimScale.Kill();
                }
            }
            // A fresh list is needed because DOScaleAnim adds each new tween to it.
            tweenerScaleAnimPlatform = new List<Tweener>();
            var i = 0;
            int activeCount = listPlatform.Count(p => p.gameObject.activeInHierarchy);
            // Only active platforms animate and take a delay slot, each starting 0.1 s after the
            // previous one; the last active one restarts the shrink.
            foreach (Platform p in listPlatform)
            {
                if (p.gameObject.activeInHierarchy)
                {
                    DOScaleAnim(p, i, i == activeCount - 1);
                    i++;
                }
            }
        }

        /// <summary>
        /// Tweens the platform from its current scale to 3.840428 with an OutBack overshoot. It
        /// starts after i × 0.1 × ratioSpeed and lasts 0.3 × ratioSpeed, so with ratioSpeed 1, i =
        /// 3 runs from 0.3 s to 0.6 s. The flagged last tween resets the shared scale and restarts
        /// the shrink.
        /// </summary>
        void DOScaleAnim(Platform p, int i, bool isLast = false)
        {
            var t = DG.Tweening.DOVirtual.Float(p.GetCurrentScalePlatform(), 3.840428f, 0.3f * GlobalVariable.ratioSpeed, f =>
            {
                p.SetCubeScale(f);
            }).SetDelay(i * 0.1f* GlobalVariable.ratioSpeed)
                .SetEase(Ease.OutBack).OnComplete(()=>{
                    if(isLast)
                    {
                        currentScalePlatform = 3.840428f;
                        ListenerManager.onPlatformScale.Invoke(currentScalePlatform);
                        DOScaleTween();
                    }
            });
            

            tweenerScaleAnimPlatform.Add(t);
        }

        public const float alphaPerfectEffect = 0.3f;
        public List<AAColor> aaColors;

        /// <summary>
        /// Rotates aaColors front to back five times and applies the last moved color to every
        /// pooled platform through the GameManager material. With five entries the list returns to
        /// its original order and the color is the fifth entry. An empty list throws on
        /// aaColors[0].
        /// </summary>
        public Color InitListColor()
        {
            AAColor a;
            a = aaColors[0];
            aaColors.RemoveAt(0);
            aaColors.Add(a);

            a = aaColors[0];
            aaColors.RemoveAt(0);
            aaColors.Add(a);

            a = aaColors[0];
            aaColors.RemoveAt(0);
            aaColors.Add(a);

            a = aaColors[0];
            aaColors.RemoveAt(0);
            aaColors.Add(a);

            a = aaColors[0];
            aaColors.RemoveAt(0);
            aaColors.Add(a);

            Color c = a.GetColor();

            GameManager gm = FindObjectOfType<GameManager>();
            foreach (Platform p in PoolManager.instance.platforms)
            {
                gm.plateformMaterial.color = c;
                p.SetMaterial(gm.plateformMaterial);
                p.SetColor(a.GetColor());
            }
            return a.GetColor();
        }

        /// <summary>
        /// Takes the next palette color and animates each active platform toward it, while inactive
        /// platforms get the material directly. The index passed grows only after a platform whose
        /// z + 1 exceeds the player's z. With the player at z 10 and platforms at 5, 8, 12 and 15,
        /// the indexes are 0, 0, 0 and 1.
        /// </summary>
        public void DOWorldColorChange(Queue<Platform> listPlatform, Vector3 playerParentPosition, Material plateformMaterial, Material jumpEffectMaterial)
        {
            var playerPos = playerParentPosition.z;

            int platformCountPosZ = 0;
            AAColor c = aaColors[0];
            aaColors.RemoveAt(0);
            aaColors.Add(c);
            Color co = c.GetColor();

            foreach (Platform p in listPlatform)
            {
                if (p.gameObject.activeInHierarchy)
                {
                    DOColorEffect(p, co, platformCountPosZ, plateformMaterial);
                    if (p.myPos.z + 1 > playerPos)
                    {
                        platformCountPosZ++;
                    }
                }
                else
                {
                    p.SetMaterial(plateformMaterial);
                }
            }

            // Color is a struct, so setting the alpha to 0.3 changes only the jump effect color,
            // not the platform material.
            plateformMaterial.color = co;
            co.a = alphaPerfectEffect;
            jumpEffectMaterial.color = co;
        }

        public void DOColorEffect(Platform p, Color co, int i, Material platformMaterial)
        {
            // Null entries are skipped so one missing platform does not stop the color pass.
            if (p == null) return;
            p.DOAnimMaterialColor(co, i, platformMaterial);
        }
    }
}
