using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's helpers for finding objects, the player's language, saved pictures and particles.
/// </summary>
public static class CandyUtils
{
    // The first descendant of the root with that name, inactive ones included; null when none
    // matches. The root is found by name or path.
    public static GameObject FindGameObject(string rootName, string childName)
    {
        GameObject root = GameObject.Find(rootName);
        return root == null ? null : FindGameObject(root, childName);
    }

    public static GameObject FindGameObject(GameObject root, string childName)
    {
        return WJUtils.FindGameObjectByNameInAllChildren(root, childName);
    }

    // A picture saved with SaveTextureToPersistent, or null when there is none.
    public static Sprite GetSprite(string name)
    {
        Texture2D texture = GetTextureFrom(name);
        if (texture == null)
        {
            return null;
        }
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static Texture2D GetTextureFrom(string name)
    {
        string path = Path.Combine(Application.persistentDataPath, name + ".png");
        if (!File.Exists(path))
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        texture.name = name;
        return texture;
    }

    public static void SaveTextureToPersistent(ref Texture2D tex, string name)
    {
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, name + ".png"), tex.EncodeToPNG());
    }

    // Label texts by key: English, then Chinese.
    static readonly Dictionary<string, string[]> mLabelTexts = new Dictionary<string, string[]>
    {
        { "tips1Text", new[] { "Touch the screen, and the candy flies to your finger!", "点击屏幕，糖果会飞向你的手指！" } },
        { "tips2Text", new[] { "Slide up to fly over the building!", "向上滑动，飞过大楼！" } },
        { "tutorial", new[] { "Touch to move the candy, and dodge the ufo's balls!", "点击屏幕移动糖果，躲开飞碟的炮弹！" } },
        { "snapshot:share", new[] { "Share", "分享" } },
        { "snapshot:email", new[] { "Email", "邮件" } },
        { "snapshot:photos", new[] { "Photos", "相册" } }
    };

    // The object's label gets the text of the key its name holds (after a leading "@").
    public static void AutoSetLabel(GameObject go)
    {
        string[] texts;
        if (mLabelTexts.TryGetValue(go.name.TrimStart('@'), out texts))
        {
            go.GetComponent<UILabel>().text = texts[IsChinese() ? 1 : 0];
        }
    }

    public static bool IsChinese()
    {
        SystemLanguage language = Application.systemLanguage;
        return language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional;
    }

    // The particle prefab made under the parent at local depth z, and played.
    public static ParticleSystem ShowParticles(string path, GameObject parent, float z = 0, bool worldPositionStays = false)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>(path), parent.transform, worldPositionStays);
        Vector3 position = go.transform.localPosition;
        go.transform.localPosition = new Vector3(position.x, position.y, z);
        ParticleSystem particle = go.GetComponent<ParticleSystem>();
        particle.Play();
        return particle;
    }

    // The object sits at its parent's origin, unrotated and at its own size.
    public static void ResetTransform(GameObject go)
    {
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }

    // Whether the item's LockObject still locks it.
    public static bool CheckItemLock(GameObject go)
    {
        return go.GetComponent<LockObject>().IsLocked;
    }
}
