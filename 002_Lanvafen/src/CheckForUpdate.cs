using System.Collections;
using UnityEngine;
using Lanvafen.Http;
using Lanvafen.MelvoVio;

public class CheckForUpdate : MonoBehaviour
{
    private void Start()
    {
        APIHelper.CheckForUpdates(ConfigHelper.Platform, ConfigHelper.Version, 0,
        (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // The cache name depends only on the file name in the address, so a repeat check
                // for the same file skips the download.
                string filePath = MJPath.TemporaryCacheFilePath + Md5Hash.GetMd5Hash(IOHandle.GetFileName(result.Address)) + IOHandle.GetExtension(result.Address);
                if (IOHandle.Exists(filePath))
                {
                    UpdateCheck(filePath, result.Version, result.Force);
                }
                else
                {
                    StartCoroutine(DownLoad(result.Address, filePath, result.Version, result.Force));
                }
            }
            else
            {
                Destroy(this);
            }
        });
    }

    /// <summary>
    /// 下载
    /// </summary>
    private IEnumerator DownLoad(string url, string filePath, string version, bool force)
    {
        WWW www = new WWW(url);
        yield return www;
        // On error the component removes itself and no prompt is shown.
        if (www.error != null)
        {
            Destroy(this);
            yield break;
        }
        IOHandle.Save(www.bytes, filePath);
        UpdateCheck(filePath, version, force);
    }

    /// <summary>
    /// 更新检查
    /// </summary>
    private void UpdateCheck(string filePath, string version, bool force)
    {
        if (force)
        {
            // Only the restart button gets a label here, and its callback is the only one that
            // acts.
            MessageBoxView.DisplayWithContent("升级提示", "新的版本已下载需重启后才能使用！", "立即重启", string.Empty, string.Empty, () =>
            {
                StartProcess(filePath, version);
            }, () =>
            {

            }, () =>
            {

            });
        }
        else
        {
            MessageBoxView.DisplayWithContent("升级提示", "新的版本已下载等待重启生效！", "立即重启", "下次再说", string.Empty, () =>
            {
                StartProcess(filePath, version);
            }, () =>
            {
                Destroy(this);
            }, () =>
            {

            });
        }
    }

    private void StartProcess(string filePath, string version)
    {
        if (filePath.ToLower().EndsWith(".zip"))
        {
            // Each argument is quoted so paths with spaces survive: the zip, the folder above the
            // data folder, and the running executable.
            string argument = string.Format("\"{0}\" \"{1}\" \"{2}\"", filePath, Application.dataPath + "/../", System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            ExecuteInternalMono.ProcessStart("AutoUpdate", argument, true);
        }
        else
        {
            Application.OpenURL(filePath);
        }
        // Stored before QuitApplication so the value is saved before the process ends.
        ConfigHelper.SetConfigValue("UpdateVersion", version);
        GlobalFunc.QuitApplication(true);
    }
}
