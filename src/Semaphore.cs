/*
 * A one-shot flag: use returns the value and clears it, so exactly one reader sees each set.
 */
using UnityEngine;

public class Semaphore {

    public bool value;
    
    public Semaphore ()
    {
        value = false;
    }
    
    public static bool use(ref bool value)
    {
        bool val = value;
        value = false;
        return val;
    }
    
    public bool use()
    {
        bool val = value;
        value = false;
        return val;
    }
    
    public void set()
    {
        value = true;
    }
    
    public void clear()
    {
        value = false;
    }
}
