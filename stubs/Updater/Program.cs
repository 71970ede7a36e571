// Stands in for the app's updater (AutoUpdate "<release.zip>" "<app folder>" "<app executable>"): unpacks the release over the app folder and starts the app again.
using System.Diagnostics;
using System.IO.Compression;

namespace Updater
{
    static class Program
    {
        static void Main(string[] args)
        {
            ZipFile.ExtractToDirectory(args[0], args[1], true);
            Process.Start(args[2]);
        }
    }
}
