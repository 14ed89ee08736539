/*
 * Shows a short text effect in one of two holders, chosen by TextEffectType, and hides it again
 * after Consts.textEffectDuration seconds. It also passes material color changes on to the effect
 * item.
 */
using System.Collections;
using UnityEngine;

public class TextEffectsController : MonoBehaviour
{
    public static TextEffectsController Instance;

    public TextEffectItem effectItem;

    private void Awake()
    {
        Instance = this;

        // Subscribing here requires MaterialsData.Instance to exist before this Awake runs.
        MaterialsData.Instance.MaterialColorsChanged += OnMaterialColorsChanged;
    }

    void OnDestroy()
    {
        MaterialsData.Instance.MaterialColorsChanged -= OnMaterialColorsChanged;
    }

    #region Internal methods

    public void Init()
    {

    }

    public void ShowEffect(string effectText, TextEffectType type = TextEffectType.Normal)
    {
        // This cancels a hide that is still pending. Otherwise an earlier effect's timer would
        // hide the new text early.
        StopAllCoroutines();
        if (type == TextEffectType.Normal)
        {
            effectItem.smallHolder.gameObject.SetActive(false);
            effectItem.holder.gameObject.SetActive(true);
        }
        else
        {
            effectItem.holder.gameObject.SetActive(false);
            effectItem.smallHolder.gameObject.SetActive(true);
        }
        effectItem.text.text = effectText;
        effectItem.text.gameObject.SetActive(true);
        StartCoroutine(HideEffect(Consts.textEffectDuration));
    }

    public IEnumerator HideEffect(float waitInSeconds = 0)
    {
        yield return new WaitForSeconds(waitInSeconds);
        // All three objects are hidden, whichever holder was shown.
        effectItem.holder.gameObject.SetActive(false);
        effectItem.smallHolder.gameObject.SetActive(false);
        effectItem.text.gameObject.SetActive(false);
    }
    #endregion

    void OnMaterialColorsChanged()
    {
        effectItem.OnMaterialColorsChanged();
    }
}
