/*
 * Builds a 32x32 mask texture that darkens the battle map outside what the player's group can see,
 * and keeps it in step with sight changes. Initialize scales the object and paints a solid outer
 * edge, a fading band and a half-dark interior. It then subscribes SetPixel to the group's
 * eyesight callback. SetPixel only writes texels and raises a flag, and Update uploads them with
 * one Apply per frame. Initialize must run before any callback or Update, since both use the
 * texture and margins it sets.
 */
namespace Battle
{
    using UnityEngine;
    using BattleModel;
    using DataModel;

    /// 視認性テクスチャクラス
    public class BattleEyeSightTexture : MonoBehaviour
    {
        // (初期)塗りつぶし色
        private Color initColor = new Color(0, 0, 0, 0.55f);
        // ピクセル描画色
        private Color pixelColor = new Color(0, 0, 0, 0);
        // 視認性テクスチャ
        private Texture2D maskTexture;
        // 視認性情報
        private BattleEyeSightModel.EyeSightInfo eyesightInfo;
        // 余白(X)
        private int xMargin;
        // 余白(Y)
        private int yMargin;
        // 更新フラグ
        private bool isUpdateTexture;

        /// 更新
        void Update()
        {
            if (isUpdateTexture)
            {
                maskTexture.Apply();
                isUpdateTexture = false;
            }
        }

        /// 初期化
        public void Initialize()
        {
            // 余白サイズ
            xMargin = (32 - BattleMapModel.EyesightMassWidth) / 2;
            // The margins center the eyesight grid in the 32 texels; a grid 30 cells wide gives
            // (32-30)/2 = 1 texel per side.
            yMargin = (32 - BattleMapModel.EyesightMassHeight) / 2;

            // 外枠サイズ
            int edgeWidth = (int)Mathf.Ceil(5.0f / (1280f / DataModel.BattleCondition.MapWidth));
            // Edge thickness grows with map size: width 1280 gives ceil(5/1) = 5 texels, width
            // 2560 gives ceil(5/0.5) = 10.
            int edgeHeight = (int)Mathf.Ceil(5.0f / (1280f / DataModel.BattleCondition.MapHeight));

            // 外枠開始位置
            int edgeStartX = xMargin - edgeWidth;
            int edgeStartY = yMargin - edgeHeight;

            // スケール
            float scale2Width = 320f * (BattleModel.BattleMapModel.MapMassWidth / BattleModel.BattleMapModel.EyesightMassWidth);
            float scale2Height = 320f * (BattleModel.BattleMapModel.MapMassHeight / BattleModel.BattleMapModel.EyesightMassHeight);
            // The scale is 320 times the ratio of map cells to eyesight cells, so the texture
            // spans the map.
            transform.localScale = new Vector3(scale2Width, scale2Height, 1f);

            // テクスチャ生成
            maskTexture = new Texture2D(32, 32, TextureFormat.RGBA32, false);
            maskTexture.filterMode = FilterMode.Bilinear;
            renderer.material.mainTexture = maskTexture;

            // (初期)テクスチャ生成
            for (int my = 0; my < 32; my++)
            {
                // テクスチャピクセル
                for (int mx = 0; mx < 32; mx++)
                {
                    // 外枠範囲外
                    if (mx < edgeStartX || mx >= 32 - edgeStartX || my < edgeStartY || my >= 32 - edgeStartY)
                    {
                        // 塗りつぶし
                        maskTexture.SetPixel(mx, my, new Color(0, 0, 0, 1.0f));
                    }
                    // 余白範囲外
                    else if (mx < xMargin || mx >= 32 - xMargin || my < yMargin || my >= 32 - yMargin)
                    {
                        int frameWidth = mx;            // フチの幅
                        int frameHeight = my;           // フチの高さ
                        // Cells past the margin are mirrored so that each value is the distance to
                        // the nearer side, then shifted to count from where the band starts.
                        if (frameWidth > xMargin)
                        {
                            frameWidth = 32 - frameWidth - 1;
                        }
                        if (frameHeight > yMargin)
                        {
                            frameHeight = 32 - frameHeight - 1;
                        }
                        frameWidth -= edgeStartX;
                        frameHeight -= edgeStartY;
                        int frame = frameWidth < frameHeight ? edgeWidth : edgeHeight;
                        int width = frameWidth < frameHeight ? frameWidth : frameHeight;
                        // Alpha fades from 1.1 at the outer edge to the interior 0.55, and Lerp
                        // clamps t to 0..1. With edgeWidth 5, edgeStartX 1 and mx 3 away from top
                        // and bottom, width is 2 and alpha = Lerp(1.1, 0.55, 0.4) = 0.88.
                        float alpha = Mathf.Lerp(1.1f, initColor.a, (float)width / (float)frame);
                        maskTexture.SetPixel(mx, my, new Color(0, 0, 0, alpha));
                    }
                    // その他
                    else
                    {
                        // 塗りつぶし
                        maskTexture.SetPixel(mx, my, initColor);
                    }
                }
            }
            // The initial paint is uploaded before any callback can change single texels.
            maskTexture.Apply();

            // グループ情報
            eyesightInfo = BattleEyeSightModel.EyeSightInfos[DataModel.BattleCondition.MyArmy.GroupID];
            eyesightInfo.UpdateCallback += SetPixel;
        }

        /// ピクセル設定
        void SetPixel(int x, int y, bool isOpen)
        {
            if (isOpen)
            {
                // Eyesight cell (x, y) is texel (x + xMargin, y + yMargin). Open cells turn fully
                // transparent, and closed ones go back to the 0.55 dark.
                maskTexture.SetPixel(x + xMargin, y + yMargin, pixelColor);
            }
            else
            {
                maskTexture.SetPixel(x + xMargin, y + yMargin, initColor);
            }
            // Many cells can change in one frame, so the flag leaves a single Apply to Update.
            isUpdateTexture = true;
        }
    }
}
