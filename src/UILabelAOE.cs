/*
 * Drives a UILabel on the same object from named colour and size presets. The serialized choices
 * are turned into RGB values and point sizes by the two lookup switches and pushed to the label,
 * with an optional tint multiplied in and an optional dark outline. Setting FontColor or Tint
 * always repaints the label, but raises onColorChange only when the value really changed. Awake
 * checks that a UILabel is present, optionally swaps in the localization font, then applies size
 * and colour; because of ExecuteInEditMode this also runs in the editor.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/AOE/Interaction/UILabelAOE")]
[ExecuteInEditMode]
public class UILabelAOE : MonoBehaviour
{	
	public struct RGB
	{
		public int R;
		public int G;
		public int B;

		public RGB(int r, int g, int b)
		{
			R = r;
			G = g;
			B = b;
		}
	}
	
	/// <summary>
	/// Raised after FontColor or Tint is set to a different value; assigning the same value
	/// repaints without raising it.
	/// </summary>
	public event System.Action onColorChange;
	
	#region Color enum
	/// <summary>
	/// Values are explicit and skip 15, 21 and 22; Unity stores a serialized enum as its number, so
	/// renumbering would change the colour of saved labels.
	/// </summary>
	public enum FontColorType
	{
		Default = 0,
		LightBrown = 1,
		DarkBrown = 2,
		Brown = 3,
		StatusUpLight = 4,
		StatusUp = 5,
		WarningLight = 6,
		Warning = 7,
		UpperLimit = 8,
		PlaceHolder = 9,
		Gray = 10,
		Yellow = 11,
		LightYellow = 12,
		LightGreen = 13,
		Green = 14,
		Title1 = 16,
		Title2 = 17,
		Title3 = 18,
		Title4 = 19,
		Title5 = 20,
		AllianceLightBrown = 23,
		AllianceBrown = 24,
		Black = 25,
		Purple = 26,
		YellowGreen = 27,
		White = 28
	}
	

	[SerializeField] private FontColorType fontColor;
    #endregion

	#region Size enum	
	/// <summary>
	/// No explicit values, so entries serialize by position, and inserting one in the middle shifts
	/// every saved label after it.
	/// </summary>
	public enum FontSizeType
	{
		Small,
		Medium,
		Large,
		Button,
		BuildingButton,
		BigButton,
		Sort, 
		Tab,
		MainSpinner,
		ExtraLarge,
		ExtraExtraLarge,
		BattleLarge,
		ExtraSmall,
		Copyright,
		TechnologyTreeAge,
		ForProduction
	}
	
    [SerializeField] private FontSizeType fontSize;
	#endregion
	
	[SerializeField] private bool outline;
	
	private UILabel label;
	/// <summary>
	/// Looks the UILabel up once and caches it; Awake relies on this call before it uses the label
	/// field directly.
	/// </summary>
	public UILabel Label
	{
		get
		{
            if (label == null)
                label = GetComponent<UILabel>();
            
            return label;
        }
	}
	
	public FontColorType FontColor
	{
		get
		{
			return this.fontColor;
		}
		set
		{
			if (value != fontColor)
			{
				fontColor = value;
				UpdateFontColor();
	            if(onColorChange != null)
	                onColorChange();
			}
			else
			{
				UpdateFontColor();
			}
		}
	}
	
	public UILabelAOE.FontSizeType FontSize
	{
		get
		{
			return this.fontSize;
		}
		set
		{
			this.fontSize = value;
			UpdateFontSize();
		}
	}
	
	public bool Outline
	{
        get
        {
            return this.outline;
        }
        set
        {
            this.outline = value;
			UpdateOutlineEnabled();
        }
	}
	
	public bool useDLFont = true;
    public bool isAcceptEffectButtonAnimation = true;

    void Awake()
    {
        // Throws instead of continuing, because every update method writes through Label.
        if (Label == null)
            throw new UnityException("UILabelAOE must be used on the same GameObject as UILabel");
        
        // The localization font replaces the label's bitmap font only when a Game instance exists,
        // useDLFont is on and the font is not null; otherwise the label keeps its own font.
        if (Game.Instance!=null && useDLFont)
        {
            var font = Game.Instance.LocalizationFont.Font;
            if (font!=null)
                label.bitmapFont = font;
        }

        // Outline is not applied here; it changes only through the Outline setter or a call to
        // UpdateOutlineEnabled.
        UpdateFontSize();
        UpdateFontColor();
    }

	/// <summary>
	/// Gives the opaque palette colour for a type without needing a label or tint, e.g. Warning
	/// becomes RGB 184, 46, 35 with alpha 1.
	/// </summary>
	public static Color GetColorByType(FontColorType type)
	{
		var col = ToRGB(type);
		return Utility.ColorFromRGBA(col.R, col.G, col.B, 1);
	}
	
	public void UpdateOutlineEnabled()
	{
		if(outline)
		{
            Label.effectStyle = UILabel.Effect.Outline;
            // The outline uses the same RGB as the Black palette entry.
            Label.effectColor = Utility.ColorFromRGB(26, 22, 19);
		}
		else
		{
            Label.effectStyle = UILabel.Effect.None;
		}
	}
	
	private void UpdateFontSize()
	{
		Label.fontSize = ToIntSize(fontSize);
		// MarkAsChanged makes NGUI rebuild the label so the new size shows.
		Label.MarkAsChanged();
	}

	/// <summary>
	/// Defaults to white, which leaves palette colours unchanged when multiplied.
	/// </summary>
	private Color tint = Color.white;

	public Color Tint
	{
		get { return this.tint; }
		set {
			if(value != tint) {
				tint = value;
				UpdateFontColor();
	            if(onColorChange != null)
	                onColorChange();
			}
			else {
				UpdateFontColor();
			}
		}
	}

	private void UpdateFontColor()
	{
		var col = ToRGB(fontColor);
        // The palette colour keeps the label's current alpha and is then multiplied channel by
        // channel by the tint. For example, a tint of (0.5, 0.5, 0.5, 1) halves each RGB channel
        // and leaves alpha as it was.
        Label.color = tint * Utility.ColorFromRGBA(col.R, col.G, col.B, Label.color.a);
		Label.MarkAsChanged();

	}

    /// <summary>
    /// Every named colour has a case; the default only catches numbers outside the enum and returns
    /// white, the same as White.
    /// </summary>
    private static RGB ToRGB(UILabelAOE.FontColorType col)
    {
        switch (col)
        {
            case UILabelAOE.FontColorType.Brown:
                return new RGB(133, 104, 72);
            case UILabelAOE.FontColorType.DarkBrown:
                return new RGB(56, 48, 42);
            case UILabelAOE.FontColorType.Default:
                return new RGB(254, 241, 215);
            case UILabelAOE.FontColorType.LightBrown:
                return new RGB(230, 207, 161);
            case UILabelAOE.FontColorType.PlaceHolder:
                return new RGB(154, 140, 112);
            case UILabelAOE.FontColorType.StatusUp:
                return new RGB(1, 132, 156);
            case UILabelAOE.FontColorType.StatusUpLight:
                return new RGB(95, 227, 252);
            case UILabelAOE.FontColorType.UpperLimit:
                return new RGB(215, 230, 161);
            case UILabelAOE.FontColorType.Warning:
                return new RGB(184, 46, 35);
            case UILabelAOE.FontColorType.WarningLight:
                return new RGB(255, 89, 76);
            case UILabelAOE.FontColorType.Gray:
                return new RGB(102, 95, 82);
            case UILabelAOE.FontColorType.Yellow:
                return new RGB(241, 208, 53);
            case UILabelAOE.FontColorType.LightYellow:
                return new RGB(255, 232, 160);
            case UILabelAOE.FontColorType.Green:
                return new RGB(35, 152, 101);
            case UILabelAOE.FontColorType.LightGreen:
                return new RGB(107, 234, 160);
            case UILabelAOE.FontColorType.AllianceBrown:
                return new RGB(146, 110, 0);
            case UILabelAOE.FontColorType.AllianceLightBrown:
                return new RGB(223, 163, 73);
            case UILabelAOE.FontColorType.Black:
                return new RGB(26, 22, 19);
            case UILabelAOE.FontColorType.Title1:
                return new RGB(245, 222, 182);
            case UILabelAOE.FontColorType.Title2:
                return new RGB(251, 202, 153);
            case UILabelAOE.FontColorType.Title3:
                return new RGB(235, 235, 235);
            case UILabelAOE.FontColorType.Title4:
                return new RGB(234, 214, 136);
            case UILabelAOE.FontColorType.Title5:
                return new RGB(26, 25, 6);
            case UILabelAOE.FontColorType.Purple:
                return new RGB(211, 160, 255);
            case UILabelAOE.FontColorType.YellowGreen:
                return new RGB(136, 255, 49);
            case UILabelAOE.FontColorType.White:
                return new RGB(255, 255, 255);
            default:
                return new RGB(255, 255, 255);
        }
    }
	
	/// <summary>
	/// Several presets share a size: Small and BuildingButton give 22, while Medium, Button,
	/// BigButton, Sort and Tab give 24. Values not listed fall back to 22.
	/// </summary>
	private int ToIntSize(UILabelAOE.FontSizeType size)
	{
		switch(size) {
        case UILabelAOE.FontSizeType.BigButton:
            return 24;
        case UILabelAOE.FontSizeType.BuildingButton:
            return 22;
        case UILabelAOE.FontSizeType.Button:
            return 24;
        case UILabelAOE.FontSizeType.Large:
            return 30;
        case UILabelAOE.FontSizeType.Medium:
            return 24;
        case UILabelAOE.FontSizeType.Small:
            return 22;
        case UILabelAOE.FontSizeType.Sort:
            return 24;
        case UILabelAOE.FontSizeType.Tab:
            return 24;
        case UILabelAOE.FontSizeType.MainSpinner:
            return 40;
        case UILabelAOE.FontSizeType.ExtraLarge:
            return 36;
        case UILabelAOE.FontSizeType.ExtraExtraLarge:
            return 80;
        case UILabelAOE.FontSizeType.BattleLarge:
            return 48;
        case UILabelAOE.FontSizeType.ExtraSmall:
            return 18;
        case UILabelAOE.FontSizeType.Copyright:
            return 14;
        case UILabelAOE.FontSizeType.TechnologyTreeAge:
            return 60;
        case UILabelAOE.FontSizeType.ForProduction:
            return 65;
        default:
            return 22;
        }
    }
}
