using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Pauses gameplay as soon as a pointer goes down on this object, before release.
/// </summary>
public class PauseButton : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        GameplayController.Instance.SetPause(true);
    }
}
