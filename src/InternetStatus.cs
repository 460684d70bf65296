// The connection state the games track from their pings; On is the default.
public enum InternetStatus
{
    On,
    Off
}
