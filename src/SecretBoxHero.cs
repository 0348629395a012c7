/*
 * Loads a hero's texture from the asset bundle derived from its sprite name, shows it in the
 * texture widget, and stores the sprite name as the widget's key.
 */
using UnityEngine;

public class SecretBoxHero : MonoBehaviour
{
	[SerializeField]
	private UITextureAdvance texture;

	public void Setup(string heroSpriteName)
	{
		string resource = DMUtility.HeroSpriteToAssetBundle(heroSpriteName);
		resource = Utility.ConvAssetBundleName(resource, heroSpriteName, false);
		texture.mainTexture = ResourceManager.Get<Texture2D>(resource, Daughters.CategoryEnum.Default);
		texture.Key = heroSpriteName;
	}
}
