// Stand-in of the UniRate asset (rate-this-app prompt): members the game calls. It never finds the
// conditions for a prompt met; a prompt asked for anyway is written to the console.
using System;

public partial class UniRate
{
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
