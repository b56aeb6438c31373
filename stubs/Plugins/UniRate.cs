// Stand-in of the UniRate asset (rate-this-app prompt): members the game calls. It never finds the
// conditions for a prompt met; a prompt asked for anyway, and the player's answers, are written to
// the console; it never opens a store page.
using System;
using UnityEngine;

public partial class UniRate : MonoBehaviour
{
    private static UniRate _instance;

    public static UniRate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("UniRate").AddComponent<UniRate>();
            }
            return _instance;
        }
    }

    private void UniRateUserWantRemind()
    {
        Console.WriteLine("[UniRate] remind later");
    }

    private void UniRateUserDeclinedPrompt()
    {
        Console.WriteLine("[UniRate] declined");
    }

    private void UniRateUserWantToRate()
    {
        Console.WriteLine("[UniRate] wants to rate");
    }

    public event Action OnPromptedForRating;

    public bool ShouldPromptForRating()
    {
        return false;
    }

    public void PromptIfNetworkAvailable()
    {
        Console.WriteLine("[UniRate] prompt");
        OnPromptedForRating?.Invoke();
    }
}
