/*
 * Gives each thread its own lazily created System.Random and uses it for an in-place Fisher–Yates
 * list shuffle.
 */
using System.Collections.Generic;


public static class ThreadSafeRandom {
    [System.ThreadStatic]
    private static System.Random Local;

    public static System.Random ThisThreadsRandom {
        get { return Local ?? (Local = new System.Random(unchecked(System.Environment.TickCount * 31 + System.Threading.Thread.CurrentThread.ManagedThreadId))); }
    }
}

public static class MyExtensions {
    public static void Shuffle<T>(this List<T> list) {
        int n = list.Count;
        while (n > 1) {
            n--;
            // k runs from 0 to n inclusive, so an item may keep its place.
            int k = ThreadSafeRandom.ThisThreadsRandom.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
