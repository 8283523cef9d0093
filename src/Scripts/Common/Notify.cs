/// <summary>
/// Carries an untyped payload to notification listeners, which must cast data themselves.
/// </summary>
public class Notify {
    public object data;
}
