using UnityEngine;

/// <summary>
/// A shield cube gives its shield once.
/// </summary>
public class Shield : MonoBehaviour
{
    private bool used;

    public bool CanShieldBeUsed()
    {
        if (used)
        {
            return false;
        }
        used = true;
        return true;
    }
}
