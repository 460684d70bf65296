/*
 * The data the game server sends during online play. JsonUtility fills these by field name, so
 * every field is named exactly as its JSON key and must not be renamed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OnlinePlayClasses
{
    /// <summary>
    /// The join replies (joinTable, joinPublicTabel, join_previous) and the startGame event.
    /// position is the local seat in a join reply and the first turn in startGame.
    /// </summary>
    [Serializable]
    public class RootObject
    {
        public Table table;
        public int position;
        // Seconds to wait for players; 0 is replaced by 120.
        public int timerStart;
        public bool game_started;
        // Seconds of the current turn.
        public int turn_start_at;
        public int dice;
    }

    /// <summary>
    /// users holds one entry per seat 0 to 3.
    /// </summary>
    [Serializable]
    public class Table
    {
        public string room;
        public int room_fee;
        public int no_of_players;
        public int current_turn;
        public List<User> users;
    }

    /// <summary>
    /// One seat. tokens holds a cell per token: -1 at home, 56 finished. rank 0 means not placed.
    /// </summary>
    [Serializable]
    public class User
    {
        public string id;
        public string name;
        public string profile_pic;
        public bool is_active;
        public bool is_left;
        public bool is_done;
        public List<int> tokens;
        public int life;
        public int rank;
    }

    // The token_killed event.
    [Serializable]
    public class KillElements
    {
        public List<DeadToken> dead_tokens;
    }

    [Serializable]
    public class DeadToken
    {
        public int user;
        public int token;
    }

    // The end_game event.
    [Serializable]
    public class GameRanks
    {
        public List<GameData> game_data;
    }

    /// <summary>
    /// A class, not a struct: WinLossScreen writes rank through a list indexer.
    /// </summary>
    [Serializable]
    public class GameData
    {
        public int player_index;
        public string name;
        public int rank;
        public int amount;
    }

    // One emoji's frames, set in the inspector and played by EmojiAnimation.
    [Serializable]
    public class Emoji
    {
        public List<Sprite> sprites;
    }
}
