using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pop-up text shown by TextEffectsController, in a normal and a small holder; it takes the road
/// colour.
/// </summary>
public class TextEffectItem : MonoBehaviour
{
    public Transform holder;
    public Transform smallHolder;
    public Text text;

    public void OnMaterialColorsChanged()
    {
        text.color = MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType).color;
    }
}
