using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the host's part for the title page and the hub, lets the title's intro play,
// taps start, takes the daily bonus, lets the hub's intro play until the phone rings, answers it
// with OK and prints what happens until the first game's scene is loaded.
public static class Program
{
    static void Say(string text)
    {
        Console.WriteLine("{0,6:F2} s  {1}", Time.unscaledTime, text);
    }

    static void Tap(string root, string name)
    {
        Say("tap " + name);
        UnityHost.Tap(CandyUtils.FindGameObject(root, name));
    }

    public static void Main()
    {
        UnityHost.Reset();
        UnityHost.Traced += Say;
        GameManager gameManager = Singleton<GameManager>.Instance;
        string game = gameManager.GetSceneName(PageNumber.P001);
        UnityHost.RegisterScene(game, delegate { });

        P101Scene.EnterFromTitle();
        Say("in scene " + SceneManager.GetActiveScene().name);
        Tap("UI Root", "getBtn");
        UnityHost.Run(P101Scene.IntroSeconds + 0.5f);
        Say("the phone rings for " + gameManager.CurrentGameNumber + ", customer " + gameManager.GetModelName(gameManager.CurrentGameNumber));
        Tap("Art", "phone");
        UnityHost.Run(0.5f);
        Tap("UI Root", "okBtn");
        while (SceneManager.GetActiveScene().name != game || LoadingScene.IsLoading)
        {
            UnityHost.Frame();
        }
        Say("in scene " + SceneManager.GetActiveScene().name + ", playing " + gameManager.GetGameInfo().currentPageNumber + " as " + gameManager.GetGameInfo().gameType);
    }
}
