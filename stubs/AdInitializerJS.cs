// Stand-in for the ad service, which is not rebuilt: each call prints which ad would show.
using System;

public class AdInitializerJS
{
    public static void ShowGameCompleteScreenAdd()
    {
        Console.WriteLine("ad: game complete");
    }

    public static void ShowGameFaillScreenAdd()
    {
        Console.WriteLine("ad: game failed");
    }

    public static void ShowGamePausedAdd()
    {
        Console.WriteLine("ad: game paused");
    }

    public static void ShowBackToMainMenuScreenAdd()
    {
        Console.WriteLine("ad: back to main menu");
    }
}
