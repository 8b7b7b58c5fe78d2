// Stands in for the game's Scut server: started by `dotnet run --project stubs/GameServer`.
static class Program
{
    public static void Main()
    {
        int port = Server.Start(Server.Env("XQ_PORT", 9100));
        Console.WriteLine("game server stand-in on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }
}
