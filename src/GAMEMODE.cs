// The kind of game the lobby starts.
public enum GAMEMODE
{
    ONLINE
}
