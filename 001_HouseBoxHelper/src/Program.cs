/*
 * For -reset, waits until the process with the given id exits, deletes the given directory
 * recursively, then relaunches that process's executable.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace HouseBoxHelper
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any other command does nothing.
            string cmd = args[0];
            if (cmd == "-reset")
            {
                string processPath;
                int syncProcessId = int.Parse(args[1]);
                Process syncProcess = Process.GetProcessById(syncProcessId);
                // Read before waiting, because an exited process's main module can no longer be
                // queried.
                processPath = syncProcess.MainModule.FileName;
                while (syncProcess != null && !syncProcess.HasExited)
                {
                    Thread.Sleep(1000);
                }
                string targetDirectoryPath = args[2];
                if (Directory.Exists(targetDirectoryPath))
                {
                    Directory.Delete(targetDirectoryPath, true);
                }
                Process.Start(processPath);
            }
        }
    }
}
