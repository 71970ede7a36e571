using System;
using System.Collections.Generic;
using Lanvafen.Http;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// Data of the home page: companies (fetched a page at a time as the company card steps on),
/// designers and design works.
/// </summary>
public class RichHomeModel : Singleton<RichHomeModel>
{
    private const int pageSize = 10;

    /// <summary>
    /// Number of companies on the server, known once the first page has come.
    /// </summary>
    public int maxCompany;
    /// <summary>
    /// Thumbnails of the design works on the home page; the find-design page leaves them cached.
    /// </summary>
    public List<string> designWorkPic = new List<string>();
    private List<Company> companys = new List<Company>();

    public void GetCompany(int index, Action<Company> callback)
    {
        if (index < companys.Count)
        {
            callback(companys[index]);
            return;
        }
        APIHelper.GetCompanys(string.Empty, companys.Count / pageSize + 1, pageSize, (result, status) =>
        {
            if (status == HTTPStatus.OK && result != null)
            {
                maxCompany = result.Count;
                companys.AddRange(result.Items);
                if (index < companys.Count)
                {
                    callback(companys[index]);
                }
            }
        });
    }

    public void GetDesigners(Action<List<Designer>> callback)
    {
        APIHelper.GetDesigners(string.Empty, 1, pageSize, (result, status) =>
        {
            if (status == HTTPStatus.OK && result != null)
            {
                callback(result.Items);
            }
        });
    }

    public void GetDesignWorks(Action<List<DesignWork>> callback)
    {
        APIHelper.GetDesignWorks(0, -1, 0, 0, -1, string.Empty, string.Empty, 1, pageSize, 0, (result, status) =>
        {
            if (status == HTTPStatus.OK && result != null)
            {
                foreach (DesignWork work in result.Items)
                {
                    if (!designWorkPic.Contains(work.Thumb))
                    {
                        designWorkPic.Add(work.Thumb);
                    }
                }
                callback(result.Items);
            }
        });
    }
}
