/*
 * Star pickup: the first trigger contact adds 20 points, plays particles, disables the collider,
 * fades the sprite over 0.3 s and deactivates the object 3 s later.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectStar : MonoBehaviour
{
    public ParticleSystem stars;
    public GameSceneManager _scene;

    private bool collected;

    void Start()
    {
        stars = GetComponent<ParticleSystem>();
        collected = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Keeps a repeat trigger from scoring twice.
        if (collected)
        {
            return;
        }

        // A star with no scene reference still plays its effects but adds no score.
        if (_scene != null)
        {
            _scene.AddScore(20);
        }

        stars.Play();

        var collider = GetComponent<BoxCollider2D>();
        collider.enabled = false;
        var renderer = GetComponent<SpriteRenderer>();

        renderer.DOFade(0f, 0.3f);

        collected = true;
        StartCoroutine(StopParticles());
    }

    IEnumerator StopParticles()
    {
        yield return new WaitForSeconds(3f);
        gameObject.SetActive(false);
    }
}
