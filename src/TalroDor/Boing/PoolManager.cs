/*
 * Keeps a persistent singleton holding pools of bots, platforms, score texts and three particle
 * effects. Awake registers the instance, survives scene loads and starts COStart. COStart creates
 * the pools one item per frame, waits for ListenerManager, initialises platform listeners,
 * launches the next scene and waits for build index 1 to load. The getters rotate a counter modulo
 * the pool size and add a fresh clone when that slot is still active. Reset hides pooled items,
 * and each later scene load trims the pools back to their start sizes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;
using DG.Tweening;

namespace TalroDor.Boing
{
    public class PoolManager : MonoBehaviour
    {
        public List<TextMeshPro> scoreAndPerfectTextmeshPros;

        //prefabs
        public Race.Bot botPrefab;
        public GameObject textMeshProScore;
        public GameObject platformPrefab;
        public GameObject diamondParticle;
        public GameObject explosionParticle;
        public GameObject explosionConfettiParticle;

        //const to spawn at start
        const int numberOfBotsToSpawnedAtStart              =  30;
        const int numberOfPlatformToSpawnedAtStart          = 100;
        const int numberOfDiamondParticlesToSpawnedAtStart  =   5;
        const int numberOfExplosionParticlesToSpawnedAtStart = 3;
        const int numberOfConfettiParticlesToSpawnedAtStart = 3;
        const int numberOfTextScoresToSpawnedAtStart        =   5;

        /// <summary>
        /// Assigned in Awake, so it refers to the most recently awakened PoolManager.
        /// </summary>
        public static PoolManager instance;

        public LoadNextScene m_LoadNextScene;

        public List<Platform> platforms = new List<Platform>();

        /// <summary>
        /// Rotating cursors for the getters. They only grow, and only their value modulo the pool
        /// size picks a slot.
        /// </summary>
        public int countPlatformSpawn;

        public int countTextScoreSpawn;

        public List<ParticleSystem> diamondParticles = new List<ParticleSystem>();
        public int countDiamondParticleSpawn;

        public List<ParticleSystem> explosionParticles = new List<ParticleSystem>();
        public int countExplosionParticleSpawn;

        public List<ParticleSystem> explosionConfettiParticles = new List<ParticleSystem>();
        public int countConfettiParticleSpawn;

        /// <summary>
        /// The lists are replaced, so anything assigned in the inspector is dropped. The Capacity
        /// values only preallocate, and the lists still grow past them.
        /// </summary>
        void Awake ()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            bots = new List<Race.Bot>();
            platforms = new List<Platform>();
            scoreAndPerfectTextmeshPros = new List<TextMeshPro>();
            diamondParticles = new List<ParticleSystem>();
            explosionParticles = new List<ParticleSystem>();
            explosionConfettiParticles = new List<ParticleSystem>();
            platforms.Clear();
            platforms.Capacity = numberOfPlatformToSpawnedAtStart;
            scoreAndPerfectTextmeshPros.Capacity = numberOfTextScoresToSpawnedAtStart;
            diamondParticles.Capacity = numberOfDiamondParticlesToSpawnedAtStart;
            explosionParticles.Capacity = numberOfExplosionParticlesToSpawnedAtStart;
            explosionConfettiParticles.Capacity = numberOfConfettiParticlesToSpawnedAtStart;
            StartCoroutine(COStart());
        }

        /// <summary>
        /// Deactivates pooled items and kills their DOTween tweens so nothing keeps animating an
        /// object before it is handed out again. Particles are also cleared.
        /// </summary>
        public void Reset()
        {
            foreach(Race.Bot bot in bots)
            {
                // Coroutines on each bot are stopped too, so no running routine keeps driving a
                // hidden bot.
                bot.StopAllCoroutines();
                bot.transform.DOKill();
                bot.gameObject.SetActive(false);
            }

            foreach(TextMeshPro textmesh in scoreAndPerfectTextmeshPros)
            {
                textmesh.DOKill();
                textmesh.transform.DOKill();
                textmesh.gameObject.SetActive(false);
            }

            foreach(Platform platform in platforms)
            {
                platform.gameObject.SetActive(false);
                platform.transform.DOKill();
            }

            foreach (ParticleSystem particle in diamondParticles)
            {
                particle.gameObject.SetActive(false);
                particle.Clear();
            }

            foreach(ParticleSystem particle in explosionParticles)
            {
                particle.gameObject.SetActive(false);
                particle.Clear();
            }
        }

        IEnumerator COStart()
        {
            // Holds the first platform, the first text and the first of each particle kind. These
            // stay active at the origin during loading and are hidden after the next scene loads.
            List<GameObject> _temp = new List<GameObject>();
            // All 30 bots are created in one frame. The other pools yield after each item, so the
            // platforms alone take 100 frames.
            for(int i = 0;  i < numberOfBotsToSpawnedAtStart; i++)
            {
                var o = Instantiate(botPrefab.gameObject);
                o.transform.SetParent(this.transform, false);
                o.name = "Bot " + i;
                var bot = o.GetComponent<Race.Bot>();
                o.gameObject.SetActive(false);

                if (!bots.Contains(bot)) { bots.Add(bot); }
            }


            for (int i = 0; i < numberOfPlatformToSpawnedAtStart; i++)
            {
                var o = Instantiate(platformPrefab);
                o.transform.SetParent(this.transform, false);
                o.name += i.ToString();
                var platform = o.GetComponent<Platform>();
                o.SetActive(i == 0 );
                if(i == 0)
                {
                    o.transform.position = Vector3.zero;
                    _temp.Add(o.gameObject);
                }

                if (!platforms.Contains(platform)) { platforms.Add(platform); }
                yield return null;
                
            }


            for (int i = 0; i < numberOfTextScoresToSpawnedAtStart; i++)
            {
                var o = Instantiate(textMeshProScore);
                o.transform.SetParent(this.transform, false);
                o.name += i.ToString();
                o.SetActive(i == 0);
                if (i == 0)
                {
                    o.transform.position = Vector3.zero;
                    _temp.Add(o.gameObject);
                }
                var textMeshPro = o.GetComponent<TextMeshPro>();

                if (!scoreAndPerfectTextmeshPros.Contains(textMeshPro)) { scoreAndPerfectTextmeshPros.Add(textMeshPro); }
                yield return null;
            }

            for (int i = 0; i < numberOfDiamondParticlesToSpawnedAtStart; i++)
            {
                var o = Instantiate(diamondParticle.gameObject);
                o.transform.SetParent(this.transform, false);
                // The diamond effect is turned -90 degrees about x, and GetDiamondParticle gives
                // its clones the same rotation.
                o.transform.eulerAngles = Vector3.right * -90;
                o.name += i.ToString();
                var particle = o.GetComponent<ParticleSystem>();
                o.SetActive(i == 0);
                if (i == 0)
                {
                    o.transform.position = Vector3.zero;
                    _temp.Add(o.gameObject);
                }
                if (!diamondParticles.Contains(particle)) { diamondParticles.Add(particle); }
                yield return null;
            }

            for (int i = 0; i < numberOfExplosionParticlesToSpawnedAtStart; i++)
            {
                var o = Instantiate(explosionParticle);
                o.transform.SetParent(this.transform, false);
                o.transform.eulerAngles = Vector3.zero;
                o.name += i.ToString();
                var particle = o.GetComponent<ParticleSystem>();
                o.SetActive(i == 0);
                if (i == 0)
                {
                    o.transform.position = Vector3.zero;
                    _temp.Add(o.gameObject);
                }

                if (!explosionParticles.Contains(particle)) { explosionParticles.Add(particle); }
                yield return null;
            }

            for (int i = 0; i < numberOfConfettiParticlesToSpawnedAtStart; i++) { 
                var o = Instantiate(explosionConfettiParticle);
            o.transform.SetParent(this.transform, false);
            o.transform.eulerAngles = Vector3.zero;
            o.name += i.ToString();
            var particle = o.GetComponent<ParticleSystem>();
            o.SetActive(i == 0);
                if (i == 0)
                {
                    o.transform.position = Vector3.zero;
                    _temp.Add(o.gameObject);
                }
                if (!explosionConfettiParticles.Contains(particle)) { explosionConfettiParticles.Add(particle); }
                yield return null;
            }


            // The onSceneLoaded subscription at the end goes through ListenerManager, so this
            // waits for its instance.
            while(ListenerManager.instance == null) { yield return null; }

            yield return null;

            // Each warm-up platform gets InitListeners once here; platforms cloned later get it in
            // GetPlatform.
            foreach (Platform p in platforms)
                p.InitListeners();

            yield return null;

            // After the launch, this loop polls every frame until the active scene has build index
            // 1 and reports itself loaded.
            m_LoadNextScene.LaunchNextScene();

            while(true)
            {
                if(SceneManager.GetActiveScene().buildIndex == 1)
                {
                    if (SceneManager.GetActiveScene().isLoaded)
                        break;
                }
                yield return null;
            }

            // Hidden one per frame. Afterwards their slots are free, because the getters test
            // activeInHierarchy.
            foreach (GameObject temp in _temp)
            {
                temp.gameObject.SetActive(false);
                yield return null;
            }

            _temp.Clear();

            // Subscribed only after the warm-up objects are hidden.
            ListenerManager.onSceneLoaded.AddListener(OnSceneLoaded);

        }
       

        /// <summary>
        /// Destroys entries from index 0, the oldest, until each pool is back at its start size,
        /// whether or not they are active. A platform pool that grew to 104 loses its first four.
        /// The cursors are not reset, so the next slot is the cursor modulo the new size.
        /// </summary>
        void OnSceneLoaded()
        {
            while(platforms.Count > numberOfPlatformToSpawnedAtStart)
            {
                var p = platforms[0];
                platforms.RemoveAt(0);
                Destroy(p.gameObject);
            }
            platforms.TrimExcess();

            while (diamondParticles.Count > numberOfDiamondParticlesToSpawnedAtStart)
            {
                var p = diamondParticles[0];
                diamondParticles.RemoveAt(0);

                Destroy(p.gameObject);
            }
            diamondParticles.TrimExcess();

            while (explosionParticles.Count > numberOfExplosionParticlesToSpawnedAtStart)
            {
                var p = explosionParticles[0];
                explosionParticles.RemoveAt(0);

                Destroy(p.gameObject);
            }
            explosionParticles.TrimExcess();

            while (explosionConfettiParticles.Count > numberOfConfettiParticlesToSpawnedAtStart)
            {
                var p = explosionConfettiParticles[0];
                explosionConfettiParticles.RemoveAt(0);

                Destroy(p.gameObject);
            }
            explosionConfettiParticles.TrimExcess();

            while (scoreAndPerfectTextmeshPros.Count > numberOfTextScoresToSpawnedAtStart)
            {
                var p = scoreAndPerfectTextmeshPros[0];
                scoreAndPerfectTextmeshPros.RemoveAt(0);

                Destroy(p.gameObject);
            }
            scoreAndPerfectTextmeshPros.TrimExcess();
        }


        public List<Race.Bot> bots = new List<Race.Bot>();
        /// <summary>
        /// GetBots reuses this one list and returns it directly, so each call clears and refills
        /// the list that an earlier caller received.
        /// </summary>
        List<Race.Bot> listBotFinded = new List<Race.Bot>();

        /// <summary>
        /// Deactivates every bot, clears canSpeedUp and shuffles. The inactive check then passes
        /// for each of the first min(count, needed) bots, and any shortfall is cloned. With 30 bots
        /// and 35 needed, 5 clones are made and the pool keeps 35. A request of zero or less
        /// returns null after the deactivation.
        /// </summary>
        public List<Race.Bot> GetBots(int numberOfBotsNeeded)
        {
            listBotFinded.Clear();
            foreach(Race.Bot b in bots)
            {
                b.gameObject.SetActive(false);
                b.canSpeedUp = false;
            }

            Util.Shuffle(bots);
            if (numberOfBotsNeeded <= 0)
                return null;

            for (int i = 0; i < Mathf.Min(bots.Count, numberOfBotsNeeded); i++)
            {
                if (!bots[i].gameObject.activeInHierarchy)
                {
                    listBotFinded.Add(bots[i]);
                }
            }

            while(listBotFinded.Count < numberOfBotsNeeded)
            {
                var clone = Instantiate(botPrefab.gameObject);
                clone.transform.SetParent(transform, false);
                var bot = clone.GetComponent<Race.Bot>();
                clone.gameObject.SetActive(false);

                if (!bots.Contains(bot)) { bots.Add(bot); }
                listBotFinded.Add(bot);
            }

            return listBotFinded;
        }

        /// <summary>
        /// Returns the first inactive bot in list order, or else a new clone added to the pool.
        /// Either way the bot comes back inactive.
        /// </summary>
        public Race.Bot GetBot()
        {
            Race.Bot bot = null;
            for(int i = 0; i < bots.Count; i++)
            {
                if(!bots[i].gameObject.activeInHierarchy)
                {
                    bot = bots[i];
                    break;
                }
            }

            if(bot == null)
            {
                var clone = Instantiate(botPrefab.gameObject);
                clone.transform.SetParent(transform, false);
                bot = clone.GetComponent<Race.Bot>();
                clone.SetActive(false);

                bots.Add(bot);
            }
          
            return bot;
        }

        /// <summary>
        /// Returns null once the game is over. Otherwise the cursor picks a slot: a counter of 205
        /// over 100 platforms gives slot 5. Adding a clone grows the count and shifts the slot that
        /// every later counter maps to.
        /// </summary>
        public Platform GetPlatform(GameManager gameManager)
        {
            if (gameManager.isGameOver) { return null; }
            Platform platform = null;

            //uses the first only if is not active if not spawn a new one
            platform = platforms[countPlatformSpawn % platforms.Count];
            
            
            // Only the one slot under the cursor is checked; if it is still active, a new platform
            // is made rather than searching further.
            if (platform.gameObject.activeInHierarchy)
            {
                // The new platform is returned instead of the occupied one, and it stays in the
                // pool until OnSceneLoaded trims it.
                var clone = Instantiate(platformPrefab);
                clone.transform.SetParent(transform, false);
                platform = clone.GetComponent<Platform>();

                platforms.Add(platform);
                platform.InitListeners();
            }
            // The cursor advances whether the slot was reused or a clone was made.
            countPlatformSpawn++;
            return platform;
        }
        /// <summary>
        /// Uses the same rotation as GetPlatform. Tweens on the text and on its transform are
        /// killed before it is returned, so leftover tweens do not act on the reused text.
        /// </summary>
        public TextMeshPro GetTextScoreAndPerfect()
        {
            TextMeshPro textMeshPro = null;

            //uses the first only if is not active if not spawn a new one
            textMeshPro = scoreAndPerfectTextmeshPros[countTextScoreSpawn % scoreAndPerfectTextmeshPros.Count];


            if (textMeshPro.gameObject.activeInHierarchy)
            {
                var clone = Instantiate(textMeshProScore.gameObject);
                clone.transform.SetParent(transform, false);
                textMeshPro = clone.GetComponent<TextMeshPro>();

                scoreAndPerfectTextmeshPros.Add(textMeshPro);
            }
            countTextScoreSpawn++;

            textMeshPro.DOKill();
            textMeshPro.transform.DOKill();

            return textMeshPro;
        }
        /// <summary>
        /// Uses the same rotation. A clone gets the -90 degree x rotation used in COStart, and any
        /// transform tween is killed before return.
        /// </summary>
        public ParticleSystem GetDiamondParticle()
        {
            ParticleSystem particle = null;

            //uses the first only if is not active if not spawn a new one
            particle = diamondParticles[countDiamondParticleSpawn % diamondParticles.Count];


            if (particle.gameObject.activeInHierarchy)
            {
                var clone = Instantiate(diamondParticle.gameObject);
                clone.transform.SetParent(transform, false);
                clone.transform.eulerAngles = Vector3.right * -90;
                particle = clone.GetComponent<ParticleSystem>();

                diamondParticles.Add(particle);
            }

            particle.transform.DOKill();

            countDiamondParticleSpawn++;
            return particle;
        }

        /// <summary>
        /// Uses the same rotation, with zero rotation for clones. Unlike GetPlatform, there is no
        /// game-over check.
        /// </summary>
        public ParticleSystem GetExplosionParticle()
        {
            ParticleSystem particle = null;

            //uses the first only if is not active if not spawn a new one
            particle = explosionParticles[countExplosionParticleSpawn % explosionParticles.Count];


            if (particle.gameObject.activeInHierarchy)
            {
                var clone = Instantiate(explosionParticle.gameObject);
                clone.transform.SetParent(transform, false);
                clone.transform.eulerAngles = Vector3.zero;
                particle = clone.GetComponent<ParticleSystem>();

                explosionParticles.Add(particle);
            }

            particle.transform.DOKill();

            countExplosionParticleSpawn++;
            return particle;
        }

        public ParticleSystem GetExplosionConfettiParticle()
        {
            ParticleSystem particle = null;

            //uses the first only if is not active if not spawn a new one
            particle = explosionConfettiParticles[countConfettiParticleSpawn % explosionConfettiParticles.Count];

            if (particle.gameObject.activeInHierarchy)
            {
                var clone = Instantiate(explosionConfettiParticle.gameObject);
                clone.transform.SetParent(transform, false);
                clone.transform.eulerAngles = Vector3.zero;
                particle = clone.GetComponent<ParticleSystem>();
                explosionConfettiParticles.Add(particle);
            }
            particle.transform.DOKill();

            countConfettiParticleSpawn++;
            return particle;
        }
    }
}
