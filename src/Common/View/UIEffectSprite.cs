/*
 * Plays an overlay effect by cloning BaseSprite once under this object, one depth above it, and
 * showing that clone whenever Play runs. Subclasses animate through TweenEffect and the update
 * hooks. They call OnEffectFinished to raise HandleEffectFinish and hide the clone. OnDestroy
 * removes the clone.
 */
using System;
using UnityEngine;

namespace Common.View
{
	public class UIEffectSprite : UIObject
	{
		[SerializeField]
		protected UISprite BaseSprite;
		protected UISprite effectSprite;
		protected GameObject effectSpriteObj;

		public Action HandleEffectFinish;

		private void OnDestroy()
		{
			if (effectSpriteObj != null)
				Destroy(effectSpriteObj);
		}

		public virtual void Play()
		{
			Play(BaseSprite.spriteName);
		}

		public virtual void Play(string spriteName)
		{
			if (effectSpriteObj == null)
			{
				effectSpriteObj = Utility.Instantiate(BaseSprite.gameObject, gameObject.transform);
				effectSprite = effectSpriteObj.GetComponent<UISprite>();
				// If BaseSprite's object carries this component, the clone gets its own copy of
				// it, which is removed here.
				Destroy(effectSpriteObj.GetComponent<UIEffectSprite>());

				effectSprite.depth = BaseSprite.depth + 1;
			}

			if (spriteName != BaseSprite.spriteName)
			{
				ChangeSpriteName(spriteName);
			}

			effectSpriteObj.SetActive(true);
			TweenEffect();
		}

		private void ChangeSpriteName(string spriteName)
		{
			UIAtlas atlas = BaseSprite.atlas;
			// Both sprites take the atlas entry's pixel size, so a new name is not drawn stretched
			// to the old sprite's size.
			int width = atlas.GetSprite(spriteName).width;
			int height = atlas.GetSprite(spriteName).height;
			BaseSprite.spriteName = spriteName;
			BaseSprite.width = width;
			BaseSprite.height = height;
			effectSprite.spriteName = spriteName;
			effectSprite.width = width;
			effectSprite.height = height;
		}

		protected virtual void TweenEffect()
		{

		}

		protected virtual void OnUpdateBaseSprite(float value)
		{
			
		}

		protected virtual void OnUpdateEffectSprite(float value)
		{

		}

		protected virtual void OnEffectFinished()
		{
			if (HandleEffectFinish != null)
				HandleEffectFinish();

			effectSpriteObj.SetActive(false);
		}
	}
}
