using UnityEngine;
using System.Collections;
using System.IO;

public enum TRACKDOWNLOAD
{
    OK = 0,
    ERROR = 1,
}

public delegate void DownloadCallback(int ret, Texture2D tex, object arg);

/// <summary>
/// 图片下载，缓存在 persistentDataPath 下
/// </summary>
public static class GameWWW
{
    /// <summary>
    /// 已缓存时直接返回图片；否则返回 null，下载后回调 (ret, tex, arg)
    /// </summary>
    public static Texture2D GetTexture(string localPath, string url, int arg, DownloadCallback cb)
    {
        string file = Application.persistentDataPath + "/" + localPath;
        if (File.Exists(file))
        {
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(File.ReadAllBytes(file));
            return tex;
        }
        UIManage.Self.StartCoroutine(download(file, url, arg, cb));
        return null;
    }

    /// <summary>
    /// 头像：回调 (ret, tex, uid)，已缓存时立即回调
    /// </summary>
    public static void GetHeadImg(string url, int uid, DownloadCallback cb)
    {
        Texture2D tex = GetTexture(GameConfig.ImgDataPath + uid.ToString() + "_" + Path.GetFileName(url), url, uid, cb);
        if (tex != null)
        {
            cb((int)TRACKDOWNLOAD.OK, tex, uid);
        }
    }

    static IEnumerator download(string file, string url, object arg, DownloadCallback cb)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            cb((int)TRACKDOWNLOAD.ERROR, null, arg);
            yield break;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, www.bytes);
        cb((int)TRACKDOWNLOAD.OK, www.texture, arg);
    }
}
