using SA.Common.Pattern;
using UnityEngine;

namespace Lorvizo.Social
{
    /// <summary>
    /// A player on the leaderboard; the score is Helpers.EncodeScore of their mission, car and
    /// upgrades.
    /// </summary>
    public class FBUser
    {
        public string id;
        public string username;
        public Texture2D image;
        public int score;

        public FBUser(string id, string username, int score)
        {
            this.id = id;
            this.username = username;
            this.score = score;
        }

        /// <summary>
        /// Keeps the score and submits it to the leaderboard.
        /// </summary>
        public void SetScore(int score)
        {
            this.score = score;
            Singleton<SPFacebook>.Instance.SubmitScore(score);
        }
    }
}
