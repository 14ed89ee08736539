using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Unity's event system: delivers the taps on UI objects during the frame's Update. A tap presses
/// in one frame (the pointer-down handlers) and is released in the next, where it clicks if its
/// object is still shown (a Button clicks only when interactable).
/// </summary>
public class InputModule : MonoBehaviour
{
    readonly List<GameObject> _presses = new List<GameObject>();
    readonly List<GameObject> _releases = new List<GameObject>();

    public void Tap(GameObject go)
    {
        _presses.Add(go);
    }

    void Update()
    {
        PointerEventData eventData = new PointerEventData(null);
        foreach (GameObject go in _releases)
        {
            if (!go.activeInHierarchy) continue;
            foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(eventData);
            }
        }
        _releases.Clear();

        foreach (GameObject go in _presses)
        {
            foreach (IPointerDownHandler handler in go.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(eventData);
            }
            _releases.Add(go);
        }
        _presses.Clear();
    }
}
