using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Picks a file or a folder. Callers fetch this controller, open the view, then set Callback: OK
/// closes the view and hands it the picked path; Cancel closes it without a call.
/// </summary>
public class FileBrowserController : UIController
{
    public Action<string> Callback;
    /// <summary>
    /// Full paths of the items and of the path buttons after the drive root, by sibling index.
    /// </summary>
    private List<string> entries = new List<string>();
    private List<string> folders = new List<string>();

    public FileBrowserController()
        : base(UIType.FileBrowserView, UILayer.Forward, UIDepth.Forward)
    {
    }

    /// <summary>
    /// args: FileBrowserModel.FileBrowserType, then the extension filter ("png|jpg", "fbx" or "").
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args.Length > 1)
        {
            Singleton<FileBrowserModel>.Instance.SetFilter((FileBrowserModel.FileBrowserType)args[0], (string)args[1]);
        }
        Callback = null;
        Open(Singleton<FileBrowserModel>.Instance.curPath);
    }

    protected override void SetView()
    {
        FileBrowserView browser = view as FileBrowserView;
        browser.OK.button.onClick.AddListener(OK);
        browser.Cancel.button.onClick.AddListener(Cancel);
        UIClickListener.Get(browser.DriveRoot.gameObject).ClickHandler = PathClick;
    }

    private void Open(string path)
    {
        FileBrowserModel model = Singleton<FileBrowserModel>.Instance;
        model.curPath = Directory.Exists(path) ? path : string.Empty;
        model.selectPath = null;
        entries = model.Entries();
        FileBrowserView browser = view as FileBrowserView;
        bool drive = model.curPath.Length == 0;
        UIUtility.CheckItem(entries.Count, browser.Item.gameObject, browser.ItemParent, ItemClick);
        for (int i = 0; i < entries.Count; i++)
        {
            ButtonView item = browser.ItemParent.GetChild(i).GetComponent<ButtonView>();
            item.TextContent = drive ? entries[i] : Path.GetFileName(entries[i]);
            item.name = ObjectName(item.TextContent);
            item.button.image.sprite = drive ? browser.DriveImage : Directory.Exists(entries[i]) ? browser.DirectoryImage : browser.FileImage;
            item.gameObject.SetActive(true);
        }
        folders.Clear();
        for (DirectoryInfo dir = drive ? null : new DirectoryInfo(model.curPath); dir != null; dir = dir.Parent)
        {
            folders.Insert(0, dir.FullName);
        }
        UIUtility.CheckItem(folders.Count + 1, browser.DriveRoot.gameObject, browser.PathParent, PathClick);
        for (int i = 0; i < folders.Count; i++)
        {
            ButtonView folder = browser.PathParent.GetChild(i + 1).GetComponent<ButtonView>();
            folder.TextContent = i == 0 ? folders[i] : Path.GetFileName(folders[i]);
            folder.name = ObjectName(folder.TextContent);
            folder.gameObject.SetActive(true);
        }
        browser.PathText.TextContent = model.curPath;
    }

    /// <summary>
    /// Items are named after their label, with path separators as '_' ("/" is "_", "C:\" is "C:_").
    /// </summary>
    private static string ObjectName(string label)
    {
        return label.Replace('/', '_').Replace('\\', '_');
    }

    /// <summary>
    /// A drive or folder opens; a file becomes the pick.
    /// </summary>
    private void ItemClick(GameObject go)
    {
        string path = entries[go.transform.GetSiblingIndex()];
        if (Directory.Exists(path))
        {
            Open(path);
            return;
        }
        Singleton<FileBrowserModel>.Instance.selectPath = path;
        (view as FileBrowserView).PathText.TextContent = path;
    }

    private void PathClick(GameObject go)
    {
        int index = go.transform.GetSiblingIndex();
        Open(index == 0 ? string.Empty : folders[index - 1]);
    }

    /// <summary>
    /// A folder pick is the open folder, a file pick the clicked file; nothing happens without one.
    /// </summary>
    private void OK()
    {
        FileBrowserModel model = Singleton<FileBrowserModel>.Instance;
        string path = model.type == FileBrowserModel.FileBrowserType.Directory ? model.curPath : model.selectPath;
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        Action<string> callback = Callback;
        Callback = null;
        DestroyView();
        if (callback != null)
        {
            callback(path);
        }
    }

    private void Cancel()
    {
        Callback = null;
        DestroyView();
    }
}
