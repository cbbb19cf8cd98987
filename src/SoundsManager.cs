/*
 * Holds one clip per game event and plays it with PlayOneShot on the AudioSource found on this
 * same object, so overlapping sounds don't cut each other off.
 */
using UnityEngine;

/// <summary>
/// Plays each of the game's sounds once through the AudioSource on this object.
/// </summary>
public class SoundsManager : MonoBehaviour
{
    public AudioClip buttonClick;
    public AudioClip ballBounce;
    public AudioClip ballDrop;
    public AudioClip ballDeath;
    public AudioClip starCollect;
    public AudioClip keyClaimed;
    public AudioClip shieldsUp;
    public AudioClip shieldsDown;
    public AudioClip levelUp;

    private AudioSource _audioSource;

    private void Awake()
    {
        // The source is cached once in Awake. It must already be on this object by then, or
        // _audioSource stays null and every Play call fails.
        _audioSource = GetComponent<AudioSource>();
    }

    public void PlayButtonClick()
    {
        _audioSource.PlayOneShot(buttonClick);
    }

    public void PlayBallBounce()
    {
        _audioSource.PlayOneShot(ballBounce);
    }

    public void PlayBallDrop()
    {
        _audioSource.PlayOneShot(ballDrop);
    }

    public void PlayBallDeath()
    {
        _audioSource.PlayOneShot(ballDeath);
    }

    public void PlayStarCollect()
    {
        _audioSource.PlayOneShot(starCollect);
    }

    public void PlayKeyClaimed()
    {
        _audioSource.PlayOneShot(keyClaimed);
    }

    public void PlayShieldsUp()
    {
        _audioSource.PlayOneShot(shieldsUp);
    }

    public void PlayShieldsDown()
    {
        _audioSource.PlayOneShot(shieldsDown);
    }

    public void PlayLevelUp()
    {
        _audioSource.PlayOneShot(levelUp);
    }
}
