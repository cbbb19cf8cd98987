/*
 * Toggles two jaws between open and closed every two seconds with DOTween. Start snaps the top jaw
 * to local y 4.5 and the bottom to -4.5. Each later toggle moves both jaws to 0 or back out, the
 * top over 0.2 s and the bottom instantly.
 */
using DG.Tweening;
using UnityEngine;

public class Cutter : MonoBehaviour
{
    public GameObject goTop;
    public GameObject goBottom;

    private float chopDelay = 2f;
    private float nextChopTime;
    private bool closed;

    void Start()
    {
        nextChopTime = Time.time + chopDelay;
        goTop.transform.DOLocalMoveY(4.5f, 0f);
        goBottom.transform.DOLocalMoveY(-4.5f, 0f);
        closed = false;
    }

    void Update()
    {
        if (Time.time > nextChopTime)
        {
            if (closed)
            {
                goTop.transform.DOLocalMoveY(4.5f, 0.2f);
                goBottom.transform.DOLocalMoveY(-4.5f, 0f);
            }
            else
            {
                goTop.transform.DOLocalMoveY(0, 0.2f);
                goBottom.transform.DOLocalMoveY(0, 0f);
            }
            closed = !closed;
            nextChopTime = Time.time + chopDelay;
        }
    }
}
