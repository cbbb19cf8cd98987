using UnityEngine;

/// <summary>
/// A locked block that stays in the maze until the ball takes the key.
/// </summary>
public class KeyBlock : MonoBehaviour
{
    public void BlockUnlocked()
    {
        gameObject.SetActive(false);
    }
}
