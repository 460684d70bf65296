// Stand-in for the game's server, which is not rebuilt: an in-process server that the
// SocketIOComponent stand-in connects to. It keeps tables by room and users by auth token, and answers
// each request from that state in the shapes the game reads. It holds no game rules: whose turn comes
// next and what a roll allows is what the host and the tests send with Send.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace SocketIO
{
    public class GameServer
    {
        // Seconds a join answer gives the table to fill, and the seconds of a turn.
        private const int TimerStart = 120;
        private const int TurnSeconds = 30;

        public class TableUser
        {
            public string id = "";
            public string name = "";
            public string profile_pic = "";
            public bool is_active;
            public bool is_left;
            public bool is_done;
            // One cell per token: -1 at home, 0..55 on the way, 56 finished.
            public List<int> tokens = new List<int>();
            public int life = 3;
            public int rank;
            // The auth token of the player in this seat; null while the seat is free.
            public string token;
        }

        public class Table
        {
            public string room;
            public int room_fee;
            public int no_of_players;
            public int no_of_tokens;
            public int current_turn;
            public bool is_public;
            public bool game_started;
            // What join_previous answers about the turn in progress.
            public List<int> dices_rolled = new List<int>();
            public string current_turn_type = "roll";
            public TableUser[] users = new TableUser[4];
        }

        public class User
        {
            public string id;
            public string name;
            public string profile_pic = "";
            public int wallet;
        }

        public static GameServer Current { get; set; }

        public Dictionary<string, Table> Tables = new Dictionary<string, Table>();

        public Dictionary<string, User> Users = new Dictionary<string, User>();

        // Requests that get no answer and change nothing (for time-outs).
        public HashSet<string> Muted = new HashSet<string>();

        // Every request received, in order.
        public List<SocketIOEvent> Received = new List<SocketIOEvent>();

        // The dice.
        public Random Rolls = new Random();

        // Connected clients and the auth token each has shown (null until it sends one).
        private readonly Dictionary<SocketIOComponent, string> clients = new Dictionary<SocketIOComponent, string>();

        private int sids;

        /// <summary>
        /// Opens a private table (the lobby's room creation, which is not in this code) and returns
        /// its room code; an empty room gets a new code.
        /// </summary>
        public string OpenTable(string room, int fee, int players, int tokens)
        {
            if (string.IsNullOrEmpty(room))
            {
                room = (100000 + Tables.Count + 1).ToString();
                while (Tables.ContainsKey(room))
                {
                    room = (int.Parse(room) + 1).ToString();
                }
            }
            Table table = new Table { room = room, room_fee = fee, no_of_players = players, no_of_tokens = tokens };
            for (int i = 0; i < 4; i++)
            {
                table.users[i] = new TableUser();
                Reset(table.users[i], tokens);
            }
            Tables[room] = table;
            return room;
        }

        /// <summary>
        /// Seats the token at the room's table as joinTable does, in the first free seat of the
        /// table's player count (2 players sit at 0 and 2), and sends playerJoin to the other
        /// clients. Returns the seat, or -1 when there is no such room or no free seat.
        /// </summary>
        public int Seat(string room, string token)
        {
            if (room == null || !Tables.TryGetValue(room, out Table table))
            {
                return -1;
            }
            int seated = SeatOf(table, token);
            if (seated >= 0)
            {
                return seated;
            }
            foreach (int i in SeatsFor(table.no_of_players))
            {
                TableUser seat = table.users[i];
                if (seat.token != null)
                {
                    continue;
                }
                User user = UserOf(token);
                Reset(seat, table.no_of_tokens);
                seat.token = token;
                seat.id = user.id;
                seat.name = user.name;
                seat.profile_pic = user.profile_pic;
                seat.is_active = true;
                JsonObject join = new JsonObject { ["room"] = room, ["position"] = i, ["name"] = user.name };
                if (!string.IsNullOrEmpty(user.profile_pic))
                {
                    join["profile"] = user.profile_pic;
                }
                foreach (KeyValuePair<SocketIOComponent, string> client in new List<KeyValuePair<SocketIOComponent, string>>(clients))
                {
                    if (client.Value != token)
                    {
                        client.Key.Push("playerJoin", join.ToJsonString());
                    }
                }
                return i;
            }
            return -1;
        }

        /// <summary>
        /// Sends a server event (startGame, make_diceroll, ...) to every connected client.
        /// </summary>
        public void Send(string ev, string json)
        {
            foreach (SocketIOComponent client in new List<SocketIOComponent>(clients.Keys))
            {
                client.Push(ev, json);
            }
        }

        public void Send(string ev, JSONObject data)
        {
            Send(ev, data == null ? null : data.ToString());
        }

        internal string Connect(SocketIOComponent client)
        {
            clients[client] = null;
            sids++;
            return "sid" + sids;
        }

        internal void Disconnect(SocketIOComponent client)
        {
            clients.Remove(client);
        }

        // A request from a client; answer is called with the ack's JSON when the server answers.
        internal void Receive(SocketIOComponent client, string ev, JSONObject data, Action<string> answer)
        {
            Received.Add(new SocketIOEvent(ev, data));
            if (Muted.Contains(ev))
            {
                return;
            }
            // A request with a token tells who this client is; later ones without it are the same caller.
            string token = Text(data, "token");
            if (clients.ContainsKey(client))
            {
                if (token != null)
                {
                    clients[client] = token;
                }
                token = clients[client];
            }
            switch (ev)
            {
                case "joinTable":
                {
                    string room = Text(data, "room");
                    if (room == null || !Tables.ContainsKey(room))
                    {
                        answer(Failed("No table with this room code"));
                        break;
                    }
                    int position = Seat(room, token);
                    answer(position < 0 ? Failed("The table is full") : Joined(Tables[room], position).ToJsonString());
                    break;
                }
                case "joinPublicTabel":
                {
                    int players = Number(data, "no_of_players", 4);
                    int fee = Number(data, "room_fee", 0);
                    int tokens = Number(data, "no_of_tokens", 4);
                    Table open = null;
                    foreach (Table table in Tables.Values)
                    {
                        if (table.is_public && !table.game_started && table.room_fee == fee && table.no_of_players == players
                            && table.no_of_tokens == tokens && (SeatOf(table, token) >= 0 || FreeSeats(table) > 0))
                        {
                            open = table;
                            break;
                        }
                    }
                    if (open == null)
                    {
                        open = Tables[OpenTable(null, fee, players, tokens)];
                        open.is_public = true;
                    }
                    answer(Joined(open, Seat(open.room, token)).ToJsonString());
                    break;
                }
                case "join_previous":
                {
                    Table table = TableOf(token, out int position);
                    if (table == null)
                    {
                        answer(Failed("You are not seated at any table"));
                        break;
                    }
                    JsonObject reply = Joined(table, position);
                    reply["dices_rolled"] = Numbers(table.dices_rolled);
                    reply["current_turn_type"] = table.current_turn_type;
                    answer(reply.ToJsonString());
                    break;
                }
                case "leaveTable":
                {
                    string room = Text(data, "room");
                    Table table = room != null && Tables.ContainsKey(room) ? Tables[room] : null;
                    int position = table == null ? -1 : SeatOf(table, token);
                    if (position < 0)
                    {
                        answer(Failed("You are not seated at this table"));
                        break;
                    }
                    if (table.game_started)
                    {
                        table.users[position].is_left = true;
                    }
                    else
                    {
                        Reset(table.users[position], table.no_of_tokens);
                    }
                    answer(new JsonObject { ["status"] = 1, ["message"] = "Left the table" }.ToJsonString());
                    break;
                }
                case "dice_rolled":
                {
                    int dice = Rolls.Next(1, 7);
                    List<int> rolled = new List<int>();
                    try
                    {
                        JsonArray pending = JsonNode.Parse(Text(data, "pending_dices") ?? "[]") as JsonArray;
                        foreach (JsonNode item in pending ?? new JsonArray())
                        {
                            rolled.Add((int)item);
                        }
                    }
                    catch (Exception)
                    {
                        rolled.Clear();
                    }
                    rolled.Add(dice);
                    answer(new JsonObject { ["status"] = 1, ["dice"] = dice, ["dices_rolled"] = Numbers(rolled) }.ToJsonString());
                    break;
                }
                case "move_made":
                {
                    string room = Text(data, "room");
                    int player = Number(data, "player_index", -1);
                    int index = Number(data, "token_index", -1);
                    if (room != null && Tables.TryGetValue(room, out Table table) && player >= 0 && player < 4
                        && index >= 0 && index < table.users[player].tokens.Count)
                    {
                        List<int> tokens = table.users[player].tokens;
                        tokens[index] = tokens[index] == -1 ? 0 : tokens[index] + Number(data, "dice_value", 0);
                    }
                    answer(Ok());
                    break;
                }
                case "knock_knock":
                    answer(new JsonObject { ["status"] = 1, ["test"] = Text(data, "test") }.ToJsonString());
                    break;
                case "requestTokens":
                {
                    answer(Ok());
                    string room = Text(data, "room");
                    if (room != null && Tables.TryGetValue(room, out Table table))
                    {
                        JsonArray list = new JsonArray();
                        foreach (TableUser seat in table.users)
                        {
                            list.Add(new JsonObject { ["user_id"] = seat.id, ["tokens"] = Numbers(seat.tokens) });
                        }
                        client.Push("tokenList", new JsonObject { ["room"] = room, ["tokens"] = list }.ToJsonString());
                    }
                    break;
                }
                case "send_emoji":
                case "go_in_background":
                case "ping":
                    answer(Ok());
                    break;
                case "join":
                {
                    Table table = TableOf(token, out int position);
                    answer(new JsonObject { ["status"] = 1, ["joined"] = table == null ? 0 : 1 }.ToJsonString());
                    break;
                }
                case "wallet":
                {
                    User user = UserOf(token);
                    answer(new JsonObject
                    {
                        ["method"] = "wallet",
                        ["status"] = "1",
                        ["message"] = "Wallet",
                        ["wallet"] = user.wallet.ToString()
                    }.ToJsonString());
                    break;
                }
            }
        }

        // The user of an auth token, as a sign-in finds it; an unknown token gets a user whose id and name come from it.
        public User UserOf(string token)
        {
            token = token ?? "";
            if (!Users.TryGetValue(token, out User user))
            {
                user = new User { id = "u-" + token, name = token.Length > 0 ? token : "Guest" };
                Users[token] = user;
            }
            return user;
        }

        // The table and seat where the token sits and has not left.
        private Table TableOf(string token, out int position)
        {
            foreach (Table table in Tables.Values)
            {
                position = SeatOf(table, token);
                if (position >= 0)
                {
                    return table;
                }
            }
            position = -1;
            return null;
        }

        private static int SeatOf(Table table, string token)
        {
            for (int i = 0; i < 4; i++)
            {
                if (token != null && table.users[i].token == token && !table.users[i].is_left)
                {
                    return i;
                }
            }
            return -1;
        }

        private static int FreeSeats(Table table)
        {
            int free = 0;
            foreach (int i in SeatsFor(table.no_of_players))
            {
                if (table.users[i].token == null)
                {
                    free++;
                }
            }
            return free;
        }

        // The seats a table uses: the game shows seats 0 and 2 for two players and 0..2 for three.
        private static int[] SeatsFor(int players)
        {
            if (players == 2)
            {
                return new int[] { 0, 2 };
            }
            if (players == 3)
            {
                return new int[] { 0, 1, 2 };
            }
            return new int[] { 0, 1, 2, 3 };
        }

        private static void Reset(TableUser seat, int tokens)
        {
            seat.id = "";
            seat.name = "";
            seat.profile_pic = "";
            seat.is_active = false;
            seat.is_left = false;
            seat.is_done = false;
            seat.tokens = new List<int>();
            for (int t = 0; t < tokens; t++)
            {
                seat.tokens.Add(-1);
            }
            seat.life = 3;
            seat.rank = 0;
            seat.token = null;
        }

        // A join answer: status, the table, the caller's seat and the waiting and turn times.
        private static JsonObject Joined(Table table, int position)
        {
            JsonArray users = new JsonArray();
            foreach (TableUser seat in table.users)
            {
                users.Add(new JsonObject
                {
                    ["id"] = seat.id,
                    ["name"] = seat.name,
                    ["profile_pic"] = seat.profile_pic,
                    ["is_active"] = seat.is_active,
                    ["is_left"] = seat.is_left,
                    ["is_done"] = seat.is_done,
                    ["tokens"] = Numbers(seat.tokens),
                    ["life"] = seat.life,
                    ["rank"] = seat.rank
                });
            }
            return new JsonObject
            {
                ["status"] = 1,
                ["table"] = new JsonObject
                {
                    ["room"] = table.room,
                    ["room_fee"] = table.room_fee,
                    ["no_of_players"] = table.no_of_players,
                    ["current_turn"] = table.current_turn,
                    ["users"] = users
                },
                ["position"] = position,
                ["game_started"] = table.game_started,
                ["timerStart"] = TimerStart,
                ["turn_start_at"] = TurnSeconds
            };
        }

        private static JsonArray Numbers(List<int> values)
        {
            JsonArray array = new JsonArray();
            foreach (int v in values)
            {
                array.Add(v);
            }
            return array;
        }

        private static string Ok()
        {
            return new JsonObject { ["status"] = 1 }.ToJsonString();
        }

        private static string Failed(string message)
        {
            return new JsonObject { ["status"] = 0, ["message"] = message }.ToJsonString();
        }

        // A request value as text (the game sends every value as a string), or null when absent.
        private static string Text(JSONObject data, string key)
        {
            JSONObject field = data == null ? null : data.GetField(key);
            if (field == null || field.node == null)
            {
                return null;
            }
            return field.node is JsonValue value && value.TryGetValue(out string text) ? text : field.ToString();
        }

        private static int Number(JSONObject data, string key, int fallback)
        {
            return int.TryParse(Text(data, key), out int n) ? n : fallback;
        }
    }
}
