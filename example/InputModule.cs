using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Unity's event system: delivers the taps on UI objects during the frame's Update, the
/// pointer-down handlers first, then the click (a Button clicks only when interactable).
/// </summary>
public class InputModule : MonoBehaviour
{
    readonly List<GameObject> _taps = new List<GameObject>();

    public void Tap(GameObject go)
    {
        _taps.Add(go);
    }

    void Update()
    {
        GameObject[] taps = _taps.ToArray();
        _taps.Clear();
        foreach (GameObject go in taps)
        {
            PointerEventData eventData = new PointerEventData(null);
            foreach (IPointerDownHandler handler in go.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(eventData);
            }
            foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(eventData);
            }
        }
    }
}
