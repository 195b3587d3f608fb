/*
 * Shows up to three hidden-star sprites for a stage from saved data: a star whose key is absent is
 * hidden, a saved true shows it white, and a saved false shows it black.
 */
using UnityEngine;

namespace RiseAndShine
{
    public class HiddenStarManager : MonoBehaviour
    {
        public SpriteRenderer[] HiddenStars;

        /// <summary>
        /// Keys are the stage name plus a suffix, so stage "Level2" checks "Level2_HS-01" through
        /// "Level2_HS-03"; HiddenStars needs at least three entries or the indexing throws.
        /// </summary>
        public void Refresh(string stage)
        {
            if (GameManager.Instance.SaveGameManager.HasKey(stage + "_HS-01"))
            {
                HiddenStars[0].enabled = true;

                if (GameManager.Instance.SaveGameManager.GetBool(stage + "_HS-01", false))
                {
                    HiddenStars[0].color = Color.white;
                }
                else
                {
                    HiddenStars[0].color = Color.black;
                }
            }
            else
            {
                HiddenStars[0].enabled = false;
            }
            // Each star is checked independently; the three blocks differ only in key suffix and
            // array index.
            if (GameManager.Instance.SaveGameManager.HasKey(stage + "_HS-02"))
            {
                HiddenStars[1].enabled = true;

                if (GameManager.Instance.SaveGameManager.GetBool(stage + "_HS-02", false))
                {
                    HiddenStars[1].color = Color.white;
                }
                else
                {
                    HiddenStars[1].color = Color.black;
                }
            }
            else
            {
                HiddenStars[1].enabled = false;
            }
            if (GameManager.Instance.SaveGameManager.HasKey(stage + "_HS-03"))
            {
                HiddenStars[2].enabled = true;

                if (GameManager.Instance.SaveGameManager.GetBool(stage + "_HS-03", false))
                {
                    HiddenStars[2].color = Color.white;
                }
                else
                {
                    HiddenStars[2].color = Color.black;
                }
            }
            else
            {
                HiddenStars[2].enabled = false;
            }
        }
    }
}
