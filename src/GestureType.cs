// The faces a token can show.
public enum GestureType
{
    Natural,
    Happy,
    VeryHappy,
    Sad
}
