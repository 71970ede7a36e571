/*
 * Settings page. On start it shows the size of the temporary cache in whole megabytes and the app
 * version, and wires three buttons. Clearing the cache asks for confirmation and then deletes
 * everything under the cache folder while keeping the folder itself. Resetting data starts the
 * HouseBoxHelper process with reset arguments and then quits the app.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Lanvafen;

public class SettingView : PersonalNextView
{
    public GameObject clearCacheButton;
    public GameObject clearDataButton;
    public GameObject IntroduceHouseBoxButton;

    public Text cacheSize;
    public Text versionText;

    float cacheLength;

    void Start()
    {
        //计算File文件大小
        DirectoryInfo di = new DirectoryInfo(MJPath.TemporaryCacheFilePath);
        long length = DirectorySize(di);
        // length / 1048576 is integer division, so the size is truncated before rounding. Example:
        // 5,500,000 bytes gives 5 M, and anything under 1 MiB gives 0 M.
        cacheLength = Mathf.Round(length / 1048576);
        cacheSize.text = cacheLength + " M";

        UIClickListener.Get(clearCacheButton).ClickHandler = OnClearCacheButtonClick;
        UIClickListener.Get(clearDataButton).ClickHandler = OnClearDataButtonClick;
        UIClickListener.Get(IntroduceHouseBoxButton).ClickHandler = OnIntroduceHouseBoxButtonClick;

        //显示软件版本信息
        versionText.text = ConfigHelper.Version;
    }

    void OnClearCacheButtonClick(GameObject go)
    {
        //计算File文件大小
        DirectoryInfo di = new DirectoryInfo(MJPath.TemporaryCacheFilePath);
        long length = DirectorySize(di);
        cacheLength = Mathf.Round(length / 1048576);

        // Because of the truncation, a cache under 1 MiB counts as empty and nothing is deleted.
        if (cacheLength == 0)
        {
            MessageBoxView.DisplayWithContent("提示", "无需清除缓存", "确定", null, null, null, null, null);
            return;
        }

        MessageBoxView.DisplayWithContent("提示", "是否清空缓存？", "确定", null, "取消", delegate()
        {
            DeleteCache(MJPath.TemporaryCacheFilePath);
            cacheSize.text = "0 M";
        }, null, null);
    }

    void OnClearDataButtonClick(GameObject go)
    {
        MessageBoxView.DisplayWithContent("提示", "该操作将会自动重启软件请注意保存好设计方案！", "重置", null, "取消", delegate()
        {
            // The helper receives the reset flag, this process id and the quoted persistent-data
            // path. The app quits straight after starting it.
            string args = string.Format("-reset {0} \"{1}\"", System.Diagnostics.Process.GetCurrentProcess().Id, MJPath.PersistentDataFilePath);
            ExecuteInternalMono.ProcessStart("HouseBoxHelper", args, false);
            GlobalFunc.QuitApplication(true);
        }, null, null);
    }

    void OnIntroduceHouseBoxButtonClick(GameObject go)
    {
    }

    //递归求文件夹大小
    long DirectorySize(DirectoryInfo df)
    {     
        long length = 0;

        //先获取文件的大小
        FileInfo[] fis = df.GetFiles();
        // Adds up the files directly in this folder. Subfolders are added by the recursive calls
        // below.
        foreach (FileInfo fi in fis)
        {
            length += fi.Length;
        }
        
        //获取当前文件夹下得文件夹的信息
        DirectoryInfo[] childDri = df.GetDirectories();
        foreach (DirectoryInfo d in childDri)
        {
            length += DirectorySize(d);
        }
        return length;
    }

    //删除指定文件夹B：递归删除文件 
    void DeleteCache(string path)
    {
        //先删除所有文件
        string[] files = Directory.GetFiles(path);
        foreach (string f in files)
        {
            File.Delete(f);
        }
        //删除所有文件夹
        string[] diction = Directory.GetDirectories(path);
        foreach (string d in diction)
        {
            // The recursive delete removes each subfolder with its contents. The folder at path is
            // kept, so the cache location still exists afterwards.
            Directory.Delete(d, true);
        }
    }
}
