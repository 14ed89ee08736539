using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extends Button with a lazily found child "Text" label and a grey pressed tint available to
/// subclasses.
/// </summary>
public class ShopBaseItemButton : Button
{
	protected Text _buttonText;

	protected Color pressedColor = new Color(0.8f,0.8f,0.8f,0.8f);

	public Text buttonText 
	{
		get
		{
			if(_buttonText == null)
			{
				_buttonText = transform.Find("Text").GetComponent<Text>();
			}
			return _buttonText;
		}
		private set{}
	}

}
