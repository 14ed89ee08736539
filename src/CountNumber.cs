/*
 * Animates a Text label counting from startScore to endScore over duration seconds, with an
 * optional "+" on values of zero or more. Callers must run StartCounter as a coroutine themselves.
 * After its delay it starts CountTo by name. CountTo writes the label only when the text changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CountNumber : MonoBehaviour
{
    public Text label;
    public float duration = 0.5f;
    public int startScore;
    public int endScore;
    public bool isNeedSign;

    private int score;

    public IEnumerator StartCounter(float waitInSeconds = 0)
    {
        // Stopping by name first halts an earlier count started through the string overload, so a
        // re-trigger never runs two counts on one label.
        StopCoroutine("CountTo");
        yield return new WaitForSeconds(waitInSeconds);
        StartCoroutine("CountTo", endScore);
    }

    IEnumerator CountTo(int target)
    {
        int start = startScore;
        string newText = string.Empty;
        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {
            float progress = timer / duration;
            // The cast truncates, e.g. start 0, target 10, progress 0.55 gives 5.5, written as 5.
            score = (int)Mathf.Lerp(start, target, progress);
            if (label)
            {
				newText = (isNeedSign && score>=0?"+":string.Empty)+score;
                if (label.text != newText)
                {
                    label.text = newText;
                }

            }
            yield return null;
        }
		// The loop exits before progress reaches 1, so the exact target is written here. With
		// duration 0 the loop never runs and the label jumps straight to it.
		score = target;

		if (label)
        {
            newText = (isNeedSign && score>=0?"+":string.Empty)+score;
            if (label.text != newText)
            {
                label.text = newText;
            }
        }

    }
}
