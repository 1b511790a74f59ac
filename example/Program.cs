using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the host's part for the title page, lets its intro play, taps start and prints
// what happens until the scene that GameManager names for the hub is loaded.
public static class Program
{
    public static void Main()
    {
        UnityHost.Reset();
        UnityHost.Traced += line => Console.WriteLine("{0,6:F2} s  {1}", Time.unscaledTime, line);
        UnityHost.SetAnimationDuration(TitleScene.TitleAnimation, 2);
        TitleScene.Register(3);
        string hub = Singleton<GameManager>.Instance.GetSceneName(PageNumber.P101);
        UnityHost.RegisterScene(hub, delegate { });

        UnityHost.LoadScene("P201Scene");
        UnityHost.Run(3.5f);
        GameObject start = CandyUtils.FindGameObject("frontLayer", "start");
        Console.WriteLine("{0,6:F2} s  start button {1}, scale {2}: tap", Time.unscaledTime, start.activeSelf ? "shown" : "hidden", start.transform.localScale);
        UnityHost.Tap(start);
        while (SceneManager.GetActiveScene().name != hub || LoadingScene.IsLoading)
        {
            UnityHost.Frame();
        }
        Console.WriteLine("{0,6:F2} s  in scene {1}", Time.unscaledTime, SceneManager.GetActiveScene().name);
    }
}
