// Stands in for the studio's privacy consent SDK: where the rules apply (env GAME_GDPR=1) and the consent popup.
using System;
using UnityEngine;

namespace Noodle.Gdpr
{
    public static class Gdpr
    {
        public static bool IsGdprApplicable => Environment.GetEnvironmentVariable("GAME_GDPR") == "1";
    }
}

namespace Noodle.Gdpr.UI
{
    public static class GdprConsentPopupWindow
    {
        const string answerKey = "GdprConsentAnswer";
        static Action<bool> waiting;   // callbacks of the popup on screen
        static GdprConsentPopupWindow() { EngineLoop.onReset += () => waiting = null; }

        // the popup covers the screen until it is answered
        public static bool IsShowing => waiting != null;

        public static void Show(Action<bool> onAnswer)
        {
            if (waiting == null) EngineLoop.Say("privacy", "consent popup shown");
            waiting += onAnswer;
        }

        public static void ShowIfRequired(Action<bool> onAnswer)
        {
            if (PlayerPrefs.HasKey(answerKey)) onAnswer(PlayerPrefs.GetInt(answerKey) == 1);
            else if (!Gdpr.IsGdprApplicable) onAnswer(true);
            else Show(onAnswer);
        }

        // the player's answer (host command `consent yes|no`); false when no popup is on screen
        public static bool Answer(bool trackingAllowed)
        {
            var answered = waiting;
            if (answered == null) return false;
            waiting = null;
            PlayerPrefs.SetInt(answerKey, trackingAllowed ? 1 : 0);
            PlayerPrefs.Save();
            EngineLoop.Say("privacy", "consent " + (trackingAllowed ? "given" : "refused"));
            answered(trackingAllowed);
            return true;
        }
    }
}
