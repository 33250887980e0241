/*
 * Counts failed null checks in static fields. reset clears the counters, and each assign call
 * records whether its argument is non-null before returning it unchanged.
 */
using UnityEngine;

public class Logger {

    public static bool ok;
    public static int fails;
    public static bool failed;
    public static bool passed;
    
    public static void reset ()
    {
        ok = true;
        fails = 0;
        failed = false;
        passed = true;
    }
    
    public static T assign <T> (T Obj)
    {
        // The as cast yields null for anything that is not a Unity object, so such arguments
        // always count as a failure.
        check (Obj as UnityEngine.Object != null);
        return Obj;
    }
    
    public static UnityEngine.Object assign2 (UnityEngine.Object obj)
    {
        check (obj != null);
        return obj;
    }
    
    static void check (bool ok)
    {
        fails += ok ? 0 : 1;
        failed |= ok ? false : true;
        passed &= ok ? true : false;
    }
}
