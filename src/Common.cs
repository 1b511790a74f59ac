/*
 * Plays sound effects by name and instantiates Resources prefabs under a parent. Every name gets
 * one AudioSource on a shared "Sound" object that survives scene loads. The play, stop and query
 * methods each go through GetSource, so even stopping or asking about a name that never played
 * loads its clip and adds a source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's shared helpers: sound effects named "Group:clip", each on its own source kept across
/// scenes, and prefab instantiation under a parent.
/// </summary>
public static class Common
{
    static readonly Dictionary<string, AudioSource> mSounds = new Dictionary<string, AudioSource>();
    static GameObject mSoundGo;

    static AudioSource GetSource(string name)
    {
        AudioSource source;
        // A cached source that has been destroyed compares equal to null under Unity's equality,
        // so it is made again, along with the "Sound" object if that is gone too.
        if (!mSounds.TryGetValue(name, out source) || source == null)
        {
            if (mSoundGo == null)
            {
                mSoundGo = new GameObject("Sound");
                Object.DontDestroyOnLoad(mSoundGo);
            }
            source = mSoundGo.AddComponent<AudioSource>();
            // The colon becomes a folder separator: "Common:click_normal" loads
            // Sound/Common/click_normal.
            source.clip = Resources.Load<AudioClip>("Sound/" + name.Replace(':', '/'));
            mSounds[name] = source;
        }
        return source;
    }

    public static void PlaySoundEffect(string name, float delay = 0, bool loop = false, float volume = 1)
    {
        AudioSource source = GetSource(name);
        // Loop and volume stay on the shared source, so a later call with default arguments sets
        // them back to no loop and full volume.
        source.loop = loop;
        source.volume = volume;
        source.PlayDelayed(delay);
    }

    public static void StopSoundEffect(string name)
    {
        GetSource(name).Stop();
    }

    public static bool IsPlaySoundEffect(string name)
    {
        return GetSource(name).isPlaying;
    }

    public static GameObject InstantiateDump(string path, GameObject parent, bool worldPositionStays = false)
    {
        return Object.Instantiate(Resources.Load<GameObject>(path), parent.transform, worldPositionStays);
    }

    public static void ShowFirstTimeRate()
    {
        WJUtils.ShowRateDialog();
    }

    // The banner comes back where it was last shown.
    public static void ShowAdsLastPos()
    {
        WJUtils.ShowAds();
    }
}
