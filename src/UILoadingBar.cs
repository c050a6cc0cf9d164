/*
 * Sets the sprite's fill amount from UIManager.Instance.Loading every frame, so the bar mirrors
 * loading progress.
 */
using UnityEngine;

public class UILoadingBar : MonoBehaviour
{
	private UISprite sprite;
	
	private void Awake()
	{
		this.sprite = GetComponent<UISprite>();
	}
	
	private void Update()
	{
		this.sprite.fillAmount = UIManager.Instance.Loading;
	}
}
