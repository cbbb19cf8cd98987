/*
 * Cycles a flame object through a repeating show-and-hide animation timed by Time.time. After a
 * 3-second hidden wait it activates the object and grows its Y scale in 0.1 steps until the scale
 * reaches 1. It then shrinks the scale in the same steps, hides the object and starts the next
 * wait.
 */
using UnityEngine;

public class Flame : MonoBehaviour
{
	public GameObject goFlame;

	private float nextFlameUp;

	private float nextFlameAnim;

	private bool isFlamming;

	private bool flameUp;

	private float flameAnimationDuration = 1f;

	private float flameHiddenAnimationDuration = 3f;

	private void Start()
	{
		goFlame.SetActive(false);
		nextFlameUp = Time.time + flameHiddenAnimationDuration;
		// The Y scale starts at zero, so the first rise grows from nothing; Update reads this
		// value back as the current height.
		goFlame.transform.localScale = new Vector3(goFlame.transform.localScale.x, 0f, goFlame.transform.localScale.z);
	}

	private void Update()
	{
		if (isFlamming)
		{
			if (Time.time > nextFlameAnim)
			{
				float scaleY = goFlame.transform.localScale.y;
				if (flameUp)
				{
					// Reaching 1 only flips the direction, and shrinking begins on the next step
					// one tenth of a second later.
					if (scaleY >= 1f)
					{
						flameUp = false;
					}
					else
					{
						scaleY += 0.1f;
						goFlame.transform.localScale = new Vector3(goFlame.transform.localScale.x, scaleY, goFlame.transform.localScale.z);
					}
				}
				else if (scaleY < 0.1f)
				{
					// Below 0.1 another step would go negative, so the scale is snapped to exactly
					// zero before the object is hidden and the 3-second wait is rescheduled.
					goFlame.transform.localScale = new Vector3(goFlame.transform.localScale.x, 0f, goFlame.transform.localScale.z);
					goFlame.SetActive(false);
					isFlamming = false;
					nextFlameUp = Time.time + flameHiddenAnimationDuration;
				}
				else
				{
					scaleY -= 0.1f;
					goFlame.transform.localScale = new Vector3(goFlame.transform.localScale.x, scaleY, goFlame.transform.localScale.z);
				}
				// With flameAnimationDuration at 1, steps are 0.1 s apart, so a rise of about ten
				// steps takes roughly a second.
				nextFlameAnim = Time.time + flameAnimationDuration / 10f;
			}
		}
		else if (Time.time > nextFlameUp)
		{
			flameUp = true;
			nextFlameAnim = Time.time + flameAnimationDuration / 10f;
			isFlamming = true;
			goFlame.SetActive(true);
		}
	}
}
