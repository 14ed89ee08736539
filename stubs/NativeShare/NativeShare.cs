// Stand-in for the NativeShare plug-in (the device's share sheet): after the frame ends, prints the shared text and that a screenshot goes with it.
using System.Collections;
using UnityEngine;

public class NativeShare
{
    public IEnumerator ShareScreenshotWithText(string text)
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("Share: \"" + text + "\" with a screenshot of the screen");
    }
}
