/// <summary>
/// Holds a notification name whose text equals the constant's own name.
/// </summary>
public class NotifyConfig {
    public const string NOTIFY_AVATAR_BG_CLICK = "NOTIFY_AVATAR_BG_CLICK";
}
