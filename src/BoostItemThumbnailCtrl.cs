/*
 * Shows a boost item thumbnail. The atlas loads first, and the atlas and sprite name are assigned
 * only in the completion callback.
 */
using UnityEngine;

public class BoostItemThumbnailCtrl : MonoBehaviour
{
    [SerializeField]
    private UISprite thumbnail;

    public void SetupThumbnail(string thumbnailAtlas, string thumbnailGraphic)
    {
        LoadAtlasHelper.Load(thumbnailAtlas, delegate()
        {
            thumbnail.atlas = LoadAtlasHelper.Get(thumbnailAtlas, Daughters.CategoryEnum.Item);
            thumbnail.spriteName = thumbnailGraphic;
        });
    }
}
