// A plain stand-in for the company's player survey: the question is noted in UnityHost.Events
// and answered at once.
using System;
using UnityEngine;

public class LBPlayerSurvey
{
    public static void ShowGender(Action callback)
    {
        UnityHost.Trace("sdk ShowGender");
        callback();
    }

    public static void ShowAge(Action callback)
    {
        UnityHost.Trace("sdk ShowAge");
        callback();
    }
}
