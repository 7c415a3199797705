/// <summary>
/// Lets one interaction at a time own the input: a key takes the lock while it is open, only that key opens it again.
/// </summary>
public class Lock
{
    private string owner;

    public bool IsOpen
    {
        get { return owner == null; }
    }

    public bool IsLockedBy(string key)
    {
        return owner != null && owner == key;
    }

    public bool TryLock(string key)
    {
        if (owner == null || owner == key)
        {
            owner = key;
            return true;
        }
        return false;
    }

    public void Unlock(string key)
    {
        if (owner == key)
        {
            owner = null;
        }
    }

    public void ForceUnlock()
    {
        owner = null;
    }
}
