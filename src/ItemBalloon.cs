using UnityEngine;

/// <summary>
/// アイテムバルーン制御クラス.
/// </summary>
public class ItemBalloon : BalloonBase
{
    /// <summary> アイテム名 </summary>
    [SerializeField] private UILabel   name;
    /// <summary> アイテム説明 </summary>
    [SerializeField] private UILabel   description;
    /// <summary> アイテム画像 </summary>
    [SerializeField] private UISprite  thumbnail;
    /// <summary> アトラス未指定時に使うアイテムアトラス </summary>
    private UIAtlas itemAtlas;

    /// <summary>
    /// バルーンをセットアップ.
    /// </summary>
    /// <param name="name">名称.</param>
    /// <param name="description">説明.</param>
    /// <param name="atlas">画像アトラス.</param>
    /// <param name="spriteName">画像名.</param>
    public void Setup( string name, string description, UIAtlas atlas, string spriteName)
    {
        this.name.text        = name;
        this.description.text = description; 
        // A null atlas falls back to the shared item atlas.
        if (null != atlas)
        {
            this.thumbnail.atlas  = atlas;
        }
        else
        {
            if( null == itemAtlas )
            {
                // The atlas is loaded once per instance and then reused, so it is loaded at most
                // once per ItemBalloon.
                itemAtlas = Resources.Load<UIAtlas>( "Prefabs/Atlas/ui-ItemAtlas" );
            }
            this.thumbnail.atlas  = itemAtlas;
        }
        this.thumbnail.spriteName  = spriteName;
    }
}
