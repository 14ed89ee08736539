/*
 * A Button that also tints every direct child Image and Text gray when disabled and white when it
 * returns to normal.
 */
using UnityEngine;
using UnityEngine.UI;


public class BigButton : Button {
  protected override void DoStateTransition(SelectionState state, bool instant)
  {
    base.DoStateTransition(state, instant);

    // Only direct children are visited. Highlighted and Pressed states change no tint, so children
    // keep the color they had last.
    if (state == SelectionState.Disabled) {
      foreach(Transform child in transform) {
        Image image = child.GetComponent<Image>();
        Text text = child.GetComponent<Text>();

        if (image != null) {
          image.color = Color.gray;
        }
        if (text != null) {
          text.color = Color.gray;
        }
      }
    }
    else if (state == SelectionState.Normal) {
      foreach (Transform child in transform) {
        Image image = child.GetComponent<Image>();
        Text text = child.GetComponent<Text>();

        if (image != null) {
          image.color = Color.white;
        }
        if (text != null) {
          text.color = Color.white;
        }
      }
    }
  }
}
