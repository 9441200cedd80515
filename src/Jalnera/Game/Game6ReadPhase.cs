/*
 * A game phase with a callback that splits a comma-separated result string and a static
 * edit-distance similarity score; its awake and start steps only defer to GamePhase.
 */
using Jalnera.Game;
using UnityEngine;

namespace Jalnera.Game
{
    public class Game6ReadPhase : GamePhase
    {
        private string mCurrentSentence = string.Empty;
        public Spine.Unity.SkeletonAnimation[] loading;
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
        }

        /// <summary>
        /// Skips null, empty or comma-free input; otherwise the first comma-separated field must
        /// read "true" or "false" in any letter case, or bool.Parse throws.
        /// </summary>
        public void onResults(string result)
        {
            if (!string.IsNullOrEmpty(result) && result.Contains(","))
            {

                string[] Score = result.Split(',');
                bool isFound = bool.Parse(Score[0]);
            }
        }

        /// <summary>
        /// Cell [i, j] of the matrix holds the fewest single-character insertions, deletions or
        /// substitutions that turn str1's first i characters into str2's first j.
        /// </summary>
        public static float onLevenshtein(string str1, string str2)
        {
            int[,] matrix = new int[str1.Length + 1, str2.Length + 1];

            for (int i = 0; i <= str1.Length; i++)
                matrix[i, 0] = i;

            for (int j = 0; j <= str2.Length; j++)
                matrix[0, j] = j;

            for (int i = 1; i <= str1.Length; i++)
            {
                for (int j = 1; j <= str2.Length; j++)
                {
                    int cost;
                    if (str1[i - 1] == str2[j - 1])
                    {
                        cost = 0;
                    }
                    else
                    {
                        cost = 1;
                    }
                    matrix[i, j] = Mathf.Min(Mathf.Min(matrix[i - 1, j - 1] + cost, matrix[i, j - 1] + 1), matrix[i - 1, j] + 1);
                }
            }
            int maxLength = Mathf.Max(str1.Length, str2.Length);
            // Divides the distance by the longer length, so "kitten" vs "sitting" (distance 3)
            // gives 1 - 3/7 ≈ 0.571; two empty strings score 1 rather than dividing by zero.
            float similarity = maxLength == 0 ? 1f : 1 - (matrix[str1.Length, str2.Length] / (float)maxLength);
            Debug.Log("相似度：" + similarity);
            return similarity;
        }
    }
}
