// Stands in for the Scut client's GameSetting: server address and the device fields of a login.
public class GameSetting
{
    public static readonly GameSetting Instance = new GameSetting();

    // host:port of the game server, from XQ_SERVER.
    public static string Url
    {
        get { return Environment.GetEnvironmentVariable("XQ_SERVER") ?? "127.0.0.1:9100"; }
    }

    public int MobileType = 1;
    public int GameID = 1;
    public string ClientAppVersion = "1.1.8";
    public int ScreenX = 1080;
    public int ScreenY = 1920;
    public string DeviceID = Environment.MachineName;
    public int ServerID = 1;
}
