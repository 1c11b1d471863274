// Stand-in for the GameJolt API, a game's server that is not rebuilt: Scores.Get answers from a score
// table that the host fills, and the leaderboard window is only recorded and logged.
using System;
using System.Collections.Generic;
using System.Linq;
using GameJolt.API.Objects;
using UnityEngine;

namespace GameJolt.API.Objects
{
    public class Score
    {
        public string PlayerName;
        public string Text;
    }
}

namespace GameJolt.API
{
    public static class Scores
    {
        /// <summary>Stand-in only: the server's scores, best first, filled by the host.</summary>
        public static readonly List<Score> table = new List<Score>();

        public static void Get(Action<Score[]> callback, int table, int limit, bool currentUserOnly) => callback(Scores.table.Take(limit).ToArray());
    }
}

namespace GameJolt.API.Core
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>, new()
    {
        private static T _instance;

        public static T Instance => _instance != null ? _instance : _instance = new GameObject(typeof(T).Name).AddComponent<T>();
    }
}

namespace GameJolt.UI
{
    public class Manager : API.Core.MonoSingleton<Manager>
    {
        /// <summary>Stand-in only: set once the leaderboard window was asked for.</summary>
        public bool leaderboardsShown;

        public void ShowLeaderboards()
        {
            leaderboardsShown = true;
            Debug.Log("GameJolt: leaderboards shown");
        }
    }
}
