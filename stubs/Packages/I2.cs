// Stand-ins for I2 Localization (terms read from the project's terms file, English only) and
// I2 Mini Games (a prize wheel that spins for a few seconds and stops on a reward picked by
// the rewards' weights).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>The project's terms file, copied beside the program: one "TERM&lt;tab&gt;text" a line.</summary>
        public const string TermsFile = "I2Languages.txt";
        static Dictionary<string, string> terms;

        /// <summary>The English text of a term; null for an unknown term.</summary>
        public static string GetTranslation(string Term)
        {
            if (terms == null)
            {
                terms = new Dictionary<string, string>();
                string path = Path.Combine(AppContext.BaseDirectory, TermsFile);
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) terms[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                    }
            }
            return Term != null && terms.TryGetValue(Term, out var text) ? text : null;
        }
    }
}

namespace I2.MiniGames
{
    public class MiniGame_Reward : MonoBehaviour
    {
        public float Probability = 1f;
    }

    [Serializable] public class PrizeWheelEvent : UnityEvent<int> { }

    public class PrizeWheel : MonoBehaviour
    {
        public PrizeWheelEvent _OnFinishSpinning = new PrizeWheelEvent();
        public List<MiniGame_Reward> mRewards = new List<MiniGame_Reward>();
        public float spinTime = 3f;
        bool spinning;

        /// <summary>Turns the wheel, then reports the index of the reward it stopped on.</summary>
        public void StartSpinning()
        {
            if (spinning || mRewards.Count == 0) return;
            spinning = true;
            float total = mRewards.Sum(r => r.Probability), pick = UnityEngine.Random.Range(0f, total);
            int index = 0;
            while (index < mRewards.Count - 1 && pick > mRewards[index].Probability) { pick -= mRewards[index].Probability; index++; }
            float angle = 360f * 4 + 360f * index / mRewards.Count;
            transform.DOLocalRotate(Vector3.forward * angle, spinTime, RotateMode.FastBeyond360).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                spinning = false;
                _OnFinishSpinning.Invoke(index);
            });
        }
    }
}
