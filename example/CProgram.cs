// The start of the example: runs the app from its first scene in real time and reads commands, one a line,
// from standard input in place of taps. End of input or "quit" quits the app as Unity would.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class CProgram
{
    public static void Main()
    {
        CHost.RealTime = true;
        CHost.vStart();

        BlockingCollection<string> t_Commands = new BlockingCollection<string>();
        Thread t_Reader = new Thread(delegate()
        {
            string t_strLine;
            while ((t_strLine = Console.ReadLine()) != null)
            {
                t_Commands.Add(t_strLine);
            }
            t_Commands.CompleteAdding();
        });
        t_Reader.IsBackground = true;
        t_Reader.Start();

        while (!t_Commands.IsCompleted)
        {
            string t_strCommand;
            if (t_Commands.TryTake(out t_strCommand))
            {
                Console.WriteLine("> " + t_strCommand);
                if (!CHost.fRun(t_strCommand))
                {
                    break;
                }
            }
            CHost.vStep();
        }

        Engine.Quit();
        if (CHost.Gateway != null)
        {
            CHost.Gateway.Stop();
        }
    }
}
