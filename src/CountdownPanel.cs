/*
 * Raises OnPanelMostDark or OnPanelAnimationEnd when its public Register methods are called, and
 * does nothing when no handler is subscribed.
 */
using UnityEngine;

public class CountdownPanel : MonoBehaviour {

    public delegate void OnPanelMostDarkEvent();
    public event OnPanelMostDarkEvent OnPanelMostDark;

    public delegate void OnPanelAnimationEndEvent();
    public event OnPanelAnimationEndEvent OnPanelAnimationEnd;

    public void RegisterPanelMostDark()
    {
        if (OnPanelMostDark != null)
        {
            OnPanelMostDark();
        }
    }

    public void RegisterEndAnimation()
    {
        if (OnPanelAnimationEnd != null)
        {
            OnPanelAnimationEnd();
        }
    }

}
