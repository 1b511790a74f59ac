// A plain stand-in for the company's platform SDK (WJUtils): ads, analytics, share, e-mail, album,
// sign-in, notifications and more-games do nothing but note the call in UnityHost.Events; the
// find-by-name and click-guard helpers do their real work.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class WJUtils
{
    static readonly Dictionary<string, float> sLastClick = new Dictionary<string, float>();

    static WJUtils()
    {
        UnityHost.Resetting += sLastClick.Clear;
    }

    static void Platform(string call)
    {
        UnityHost.Trace("sdk " + call);
    }

    // A direct child with that name.
    public static GameObject FindGameObjectByName(GameObject root, string name)
    {
        Transform t = root.transform.Find(name);
        return t != null ? t.gameObject : null;
    }

    // The first descendant with that name, inactive ones included; null when none matches.
    public static GameObject FindGameObjectByNameInAllChildren(GameObject root, string name)
    {
        foreach (Transform child in root.transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
            GameObject found = FindGameObjectByNameInAllChildren(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // True unless the same key was let through less than interval seconds ago (real time).
    public static bool CanClick(string key, float interval = 0.5f)
    {
        float last;
        if (sLastClick.TryGetValue(key, out last) && Time.unscaledTime - last < interval)
        {
            return false;
        }
        sLastClick[key] = Time.unscaledTime;
        return true;
    }

    public static void UmengEvent(string eventId, params string[] values)
    {
        Platform("UmengEvent " + eventId + " " + string.Join(",", values));
    }

    public static void SaveLastScreenshotToSystemAlbum(string albumName)
    {
        Platform("SaveLastScreenshotToSystemAlbum " + albumName);
    }

    public static string SaveLastScreenshot(bool flag)
    {
        return Path.Combine(Application.persistentDataPath, "screenshot.png");
    }

    public static void SendEMail(string content)
    {
        Platform("SendEMail");
    }

    public static void SharePhoto(string path, string text, string appId)
    {
        Platform("SharePhoto " + path);
    }

    public static void ShowHuaweiSignInButton()
    {
        Platform("ShowHuaweiSignInButton");
    }

    public static void HideHuaweiSignInButton()
    {
        Platform("HideHuaweiSignInButton");
    }

    public static void ShowChartboostOnPlayButton()
    {
        Platform("ShowChartboostOnPlayButton");
    }

    public static void ShowMoreGameButton(int x, int y, int width, int height, string id, string url, char c, bool flag)
    {
        Platform("ShowMoreGameButton");
    }

    public static void HideMoreGameButton()
    {
        Platform("HideMoreGameButton");
    }

    public static void ShowAds()
    {
        Platform("ShowAds");
    }

    public static void HideAds()
    {
        Platform("HideAds");
    }

    public static void ShowRateDialog()
    {
        Platform("ShowRateDialog");
    }

    public static void RegisterNotification()
    {
        Platform("RegisterNotification");
    }
}
