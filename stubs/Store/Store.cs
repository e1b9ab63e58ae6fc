// Stands in for the app store: every purchase answers unpaid and restore finds nothing, unless a test sets Paid.
using System;

public static class Store
{
    public static bool Paid { get; set; }

    public static void Purchase(string sku, Action onPaid, Action<string> onFailed)
    {
        if (Paid)
        {
            onPaid();
        }
        else
        {
            onFailed("not paid");
        }
    }

    public static void Restore(Action<string[]> onRestored)
    {
        onRestored(new string[0]);
    }
}
