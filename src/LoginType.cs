// How the player signed in, sent with the login analytics event.
public enum LoginType
{
    Facebook,
    Google,
    Guest
}
