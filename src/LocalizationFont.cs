/// <summary>
/// Loads a UIFont once from an asset bundle and keeps it for later lookups through Font. LoadFont
/// runs the callback immediately if the font is already held. Otherwise it requests the "font"
/// object from the bundle named by FontBundleName, stores its UIFont in onEndLoadRequest and then
/// runs the callback. The callback also runs after a failed load, which only logs an error.
/// </summary>
public class LocalizationFont : UnityEngine.MonoBehaviour
{
	private UIFont uiFont;
	private string fontBundleName;
	private System.Type[] mapTypes = new System.Type[]
	{
		typeof(UILabel)
	};

	public UIFont Font
	{
		get
		{
			return this.uiFont;
		}
	}

	public string FontBundleName
	{
		get
		{
			// Falls back to a default bundle name while none has been assigned.
			return (this.fontBundleName != null) ? this.fontBundleName : "font-japanese.unity3d.byte";
		}
		set
		{
			this.fontBundleName = value;
		}
	}

	private void Awake()
	{
	}

	public void LoadFont(System.Action callback = null)
	{
		if (this.uiFont != null)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		ResourceManager.AddLoadRequest<UnityEngine.GameObject>(string.Format("{0}|font", this.FontBundleName), Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.Immediate, delegate(System.Type type, string path)
		{
			this.onEndLoadRequest(type, path);
			if (callback != null)
			{
				callback();
			}
		});
	}

	/// <summary>
	/// A missing object leaves uiFont null, so the next LoadFont call requests it again.
	/// </summary>
	private void onEndLoadRequest(System.Type type, string path)
	{
		UnityEngine.GameObject fontObject = ResourceManager.Get<UnityEngine.GameObject>(path, Daughters.CategoryEnum.Default);
		if (fontObject != null)
		{
			this.uiFont = fontObject.GetComponent<UIFont>();
		}
		else
		{
			UnityEngine.Debug.LogError("LocalizationFont can't load UIFont.");
		}
	}
}
