using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Lanvafen.Tests
{
    public class HouseBoxHelperTests
    {
        // The app starts the helper with its own pid and data folder, then quits: the helper waits,
        // deletes the folder and starts the app's executable again.
        [Fact]
        public void ResetWaitsForTheAppThenDeletesTheFolderAndRestartsIt()
        {
            string root = Path.Combine(Path.GetTempPath(), "hbh-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(root, "data");
            Directory.CreateDirectory(Path.Combine(data, "sub"));
            File.WriteAllText(Path.Combine(data, "a.txt"), "a");
            File.WriteAllText(Path.Combine(data, "sub", "b.txt"), "b");
            string marker = Path.Combine(root, "restarted");

            // The "app": bash, still running when the helper starts.
            Process app = Process.Start(new ProcessStartInfo("/bin/bash", "-c \"sleep 3; true\""));
            string helperDll = Path.Combine(AppContext.BaseDirectory, "HouseBoxHelper.dll");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, UseShellExecute = false };
            info.ArgumentList.Add(helperDll);
            info.ArgumentList.Add("-reset");
            info.ArgumentList.Add(app.Id.ToString());
            info.ArgumentList.Add(data);
            Process helper = Process.Start(info);
            // The restarted bash inherits the helper's standard input and runs this line.
            helper.StandardInput.WriteLine("touch '" + marker + "'");
            helper.StandardInput.Close();

            Thread.Sleep(1500);
            Assert.False(app.HasExited);
            Assert.True(Directory.Exists(data));

            app.WaitForExit();
            Assert.True(helper.WaitForExit(15000));
            Assert.False(Directory.Exists(data));
            for (int i = 0; i < 50 && !File.Exists(marker); i++) Thread.Sleep(100);
            Assert.True(File.Exists(marker));
            Directory.Delete(root, true);
        }
    }
}
