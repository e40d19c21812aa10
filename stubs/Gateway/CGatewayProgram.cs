// Stand-in for the quiz gateway's server process: starts CGatewayServer on the port from args[0] (or a free one).
using System;
using System.Threading;

public static class CGatewayProgram
{
    public static void Main(string[] p_astrArgs)
    {
        int t_nPort = (p_astrArgs.Length > 0) ? int.Parse(p_astrArgs[0]) : 0;
        CGatewayServer t_Server = CGatewayServer.Start(t_nPort);
        Console.WriteLine(t_Server.Url);

        // Runs until standard input closes or Ctrl+C.
        ManualResetEvent t_Done = new ManualResetEvent(false);
        Console.CancelKeyPress += delegate(object p_Sender, ConsoleCancelEventArgs p_Args)
        {
            p_Args.Cancel = true;
            t_Done.Set();
        };
        Thread t_StdinWatch = new Thread(delegate()
        {
            while (Console.In.ReadLine() != null)
            {
            }
            t_Done.Set();
        });
        t_StdinWatch.IsBackground = true;
        t_StdinWatch.Start();
        t_Done.WaitOne();
        t_Server.Stop();
    }
}
