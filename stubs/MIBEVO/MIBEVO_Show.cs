// Stand-in for the MIBEVO ad plug-in (not the plug-in itself): no ad is shown; it prints that
// one would be.
using System;

public class MIBEVO_Show
{
    public static readonly MIBEVO_Show Instance = new MIBEVO_Show();

    public void ShowNow()
    {
        Console.WriteLine("[ad] an ad would show now");
    }

    public void ShowAt(float seconds)
    {
        Console.WriteLine("[ad] an ad would show in " + seconds + " s");
    }
}
