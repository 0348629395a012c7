/*
 * Covers or reveals the screen by drawing a full-screen GUITexture through its own camera and
 * animating the texture's alpha. Awake creates the objects and publishes the instance. Start sizes
 * the texture, runs the launch fade-in from white, and afterwards turns the texture black. FadeIn
 * and FadeOut store a direction and a callback in fields and launch StartFade through Game's
 * launcher; StartFade ends by calling that callback with the direction.
 */
using UnityEngine;
using System.Collections;

// 画面暗転用クラス（GUITexture使用）
public class Fade : MonoBehaviour
{
	public delegate void CompleteHandler(bool fadeIn);

	// インスタンス名
	private const string INSTANCE_NAME = "Fade" ;
	
	// フェード用レイヤー
	private const int LAYER = 9;
	
	// フェード速度（秒）
	private const float FADE_SPEED = 0.8f;
	
	// インスタンス保持用
	private static Fade instance = null;
	
	// インスタンス取得
	public static Fade Instance{
		get { return instance; }
	}
	
	// フェード用GameObject
	private GameObject fadeGO = null;
	
	// フェード用カメラ
	private Camera cam = null;
	
	// GUITexture
	private GUITexture guiTex = null;	
	
	// 設定値
	private float alpha;
	private float targetAlpha;
	private CompleteHandler callback;
	private bool fadeIn = false;	
	
	// 色
	private Color fadeColor;
	public Texture2D fadeTexture;
	
	
	void Awake(){
		// インスタンス生成
		fadeGO = new GameObject(INSTANCE_NAME);
		fadeGO.name = INSTANCE_NAME;
		fadeGO.transform.parent = this.transform;
		fadeGO.layer = LAYER;
		fadeGO.AddComponent<GUILayer>();
		guiTex = fadeGO.AddComponent<GUITexture>();
		cam = fadeGO.GetComponent<Camera>();
		
		if ( null == fadeTexture ){
			fadeTexture = new Texture2D(2,2);
		}
		
		instance = this ;
		fadeColor = Color.white ;
	}
	
	
	void Start(){
		Color col = Color.white;
		fadeTexture.SetPixels(new Color[]{ col, col, col, col });
		fadeTexture.Apply();

		// 大きさ調整
		guiTex.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		
		// マテリアル割り当て
		guiTex.texture = fadeTexture;
		guiTex.color = fadeColor;
		
		// GUITextureに対応しているカメラの初期設定をする
		cam.depth = 50;
		cam.farClipPlane = 10;
		cam.clearFlags = CameraClearFlags.Nothing;
		cam.enabled = true;
		// The mask 1 << 9 is 512, so this camera renders only the fade layer, drawn over other
		// cameras through depth 50 with no clearing.
		cam.cullingMask = 1 << LAYER;
		
		// 初期設定
		alpha = 1f;

		// FadeInを実行し、暗転状態を解除してメイン処理へ
		// フェードイン完了後、テクスチャを黒に変えておく
		FadeIn(i => {
			Color black = Color.black;
			fadeTexture.SetPixels(new Color[]{ black, black, black, black });
			fadeTexture.Apply();
		});
	}
	
	
	// フェードイン開始
	public void FadeIn( CompleteHandler callback ){
		// 描画を有効
		guiTex.enabled = true;
		
		// 設定
		this.targetAlpha = 0f;
		this.alpha = 1f;
		this.fadeIn = true;
		this.callback = callback;
		
		Game.Instance.Launcher.Launch(StartFade());
	}
	
	// フェードアウト開始
	public void FadeOut( CompleteHandler callback ){
		// 描画を有効
		guiTex.enabled = true;
		
		// 設定
		this.targetAlpha = 1f;
		this.fadeIn = false;
		this.callback = callback;
		
		Game.Instance.Launcher.Launch(StartFade());
	}
	
	// フェード開始
	private IEnumerator StartFade(){
		// 100%（黒）から0％（透明）に移行
		float startAlpha = fadeIn ? 1 : 0;
		float endAlpha = 1 - startAlpha;

		bool isComplete = false;
		float time = 0;
		// 常に色情報を書き換える
		while (!isComplete){
			// 1フレーム待つ
			yield return new WaitForEndOfFrame();

			// 経過時間を計算
			time += Time.deltaTime;

			// フェードの経過割合を元に、ColorのAlpha値を書き換える
			float a = Mathf.Lerp(startAlpha, endAlpha, time / FADE_SPEED);
			// Lerp clamps its fraction, so at 30 fps, with deltaTime near 0.033, alpha passes 0.5
			// after 0.4 seconds and sits at the end value from 0.8 seconds on.
			fadeColor.a = a;
			
			// Alpha値が目的の値に達した場合は
			// 完了にし、Alpha値を固定
			if (Mathf.Abs(targetAlpha - a) < 0.0001f)
			{
				isComplete = true;
				fadeColor.a = endAlpha;
			}
			
			// GUITextureに書き込み
			guiTex.color = fadeColor;
		}
		
		// フェードインした場合は
		if (fadeIn)
		{
			// 描画を無効
			guiTex.enabled = false;
		}
		
		// コールバックが存在したら実行
		if (callback != null)
		{
			// callback and fadeIn are read from fields, so a FadeIn or FadeOut started before this
			// coroutine ends changes which callback runs here.
			callback(fadeIn);
		}
	}
}
