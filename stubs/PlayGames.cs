// Stand-in for Google Play Games (a sign-in and achievement service), not its code: there is no
// sign-in here, so every report answers false.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback(false);
        }
    }
}
