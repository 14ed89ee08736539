/*
 * UI row for one leaderboard entry. Reset clears the avatar override and shows placeholder text in
 * each assigned label, and ToString joins the base description with the four label texts, one per
 * line.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUserItem : MonoBehaviour {
    public Image avatarImage;
    public Text firstNameText;
    public Text lastNameText;
    public Text positionText;
    public Text ratingText;
    
    public void Reset() {
        if (avatarImage != null) {
            avatarImage.overrideSprite = null;
        }
        if (null != firstNameText) {
            firstNameText.text = "...";
        }
        if (null != lastNameText) {
            lastNameText.text = "...";
        }
        if (null != positionText) {
            positionText.text = "#1";
        }
        if (null != ratingText) {
            ratingText.text = "----";
        }
    }

    /// <summary>
    /// Unlike Reset, this checks no label for null, so all four must be assigned.
    /// </summary>
    public override string ToString() {
        return base.ToString () + '\n' + firstNameText.text + '\n' + 
            lastNameText.text + '\n' + positionText.text + '\n' + ratingText.text;
    }
}
