/// <summary>
/// The project's logger handed out by TheLogger. It is global so that TheLogger's "new Logger()"
/// means this class and not UnityEngine.Logger.
/// </summary>
public class Logger : UnityEngine.ILogger {
}
