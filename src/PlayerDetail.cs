using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills a player card that may use UI Image and Text, world-space SpriteRenderer and TextMesh, or
/// both. Each part is optional and null-checked. Reset shows placeholders and UpdateUI writes a
/// SocialUser's name, rating and picture.
/// </summary>
public class PlayerDetail : MonoBehaviour
{
    public Image imageAvatar;
    public SpriteRenderer avatarRenderer;

    public Text textName;
    public TextMesh textMeshName;

    public Text textRating;

    public Image background;

    public Sprite defaultAvatar;

    public void Reset()
    {
        if(imageAvatar!=null)
        {
            // A null overrideSprite makes the Image show its own sprite again.
            imageAvatar.overrideSprite = null;
        }

        if (null != avatarRenderer)
        {
            avatarRenderer.sprite = defaultAvatar;
        }

        if (null != textName)
		{
			textName.text = "... ...";
		}
		
		if (null != textMeshName)
		{
			textMeshName.text = "... ...";
		}
		
		if (null != textRating)
		{
			textRating.text = "---";
		}

        if(background!=null)
        {
            background.color = Color.white;
        }
    }

    public void UpdateUI(SocialUser user, bool isActualRating = true)
    {
        // A null user leaves whatever is shown, e.g. the placeholders after Reset.
        if (user == null)
        {
            return;
        }

        if (null != textName)
        {
            textName.text = user.shortName;
        }

        if (null != textMeshName)
        {
            textMeshName.text = user.shortName;
        }

        // An actualRating of -1 always shows "---". Otherwise isActualRating picks the actual
        // rating over the stored one.
        if (null != textRating && user.actualRating != -1)
        {
            if (isActualRating && user.actualRating != -1)
            {
                textRating.text = user.actualRating.ToString();
            }
            else
            {
                textRating.text = user.rating.ToString();
            }
        }
        else if (null != textRating)
        {
            textRating.text = "---";
        }

        if (null != imageAvatar)
        {
			imageAvatar.overrideSprite = user.picture;
        }

        if (null != avatarRenderer)
        {
			avatarRenderer.sprite = user.picture;
		}
    }

    public void SetFillColor(Color color)
    {
        background.color = color;
    }
}
