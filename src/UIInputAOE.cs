/*
 * Extends the NGUI text input with select, deselect and submit handling, a length limit,
 * placeholder lookup and label colouring. Awake wires the handlers: a change strips emoji,
 * selecting caches the text, and deselecting without a submit restores it. The colour settings and
 * placeholder key are resolved once in Initialize, guarded by isInit. Each property setter clears
 * that flag, so UpdateLabelAOE re-resolves them. Deselection and enabling recolour the label,
 * using one colour for empty input and another for filled input.
 */
using UnityEngine;
using System.Collections.Generic;
using Jackpot;

/// <summary>
/// UIInput that rejects emoji.
/// </summary>
[ExecuteInEditMode]
public class UIInputAOE : UIInput
{
    public List<EventDelegate> onSelect = new List<EventDelegate>();

	public List<EventDelegate> onDeselect = new List<EventDelegate>();

	[SerializeField]
	private string emptyDictionaryKey = string.Empty;

	/// <summary>
	/// The character limits aoe
	/// </summary>
	public int CharactorLimitAOE;

	[SerializeField]
	private UILabelAOE.FontColorType uninputColorType = UILabelAOE.FontColorType.PlaceHolder;

	[SerializeField]
	private UILabelAOE.FontColorType unselectColorType;

	[SerializeField]
	private UILabelAOE.FontColorType selectColorType;

	[SerializeField]
	private UILabelAOE.FontColorType warningColorType;

	private UILabelAOE labelAoe;

	private bool isInit;

	public string EmptyDictionaryKey
	{
		get { return emptyDictionaryKey; }
		set
		{
			emptyDictionaryKey = value;
			isInit = false;
			UpdateLabelAOE();
		}
	}

    public UILabelAOE.FontColorType UninputColorType
	{
		get { return uninputColorType; }
		set
		{
			uninputColorType = value;
			isInit = false;
			UpdateLabelAOE();
		}
	}

	public UILabelAOE.FontColorType UnselectColorType
	{
		get { return unselectColorType; }
		set
		{
			unselectColorType = value;
			isInit = false;
			UpdateLabelAOE();
		}
	}

	public UILabelAOE.FontColorType SelectColorType
	{
		get { return selectColorType; }
		set
		{
			selectColorType = value;
			isInit = false;
			UpdateLabelAOE();
		}
	}

	public UILabelAOE.FontColorType WarningColorType
	{
		get { return warningColorType; }
		set
		{
			warningColorType = value;
			isInit = false;
			UpdateLabelAOE();
		}
	}

	/// <summary>
	/// check whether the text is overflow
	/// </summary>
	public bool IsOverflow
	{
		get
		{
			// With ClampContent the processed text is the clipped form, so a length difference
			// means text was cut. For example, a 20-character value shown as 15 characters returns
			// true.
			if (this.label.overflowMethod != UILabel.Overflow.ClampContent)
			{
				return false;
			}
			if (string.IsNullOrEmpty(this.value))
			{
				return false;
			}
			return this.value.Length != this.label.processedText.Length;
		}
	}

	public string CachedText { get; private set; }

	public bool DidSubmit { get; private set; }

	private void Awake()
	{
		// event initialize
		onValidate = ValidateLength; // set the length limit forcely
		EventDelegate.Add(this.onChange, OnChange);
		this.onSelect.Insert(0, new EventDelegate(OnSelectEvent));
		this.onDeselect.Insert(0, new EventDelegate(OnDeselectEvent));
		this.onSubmit.Insert(0, new EventDelegate(OnSubmitEvent));
	}

	#region Event
	private void OnChange()
	{
		// remove emoji
		if (!string.IsNullOrEmpty(this.value))
		{
			this.value = this.value.RejectEmoji();
		}
	}

	private void OnSelectEvent()
	{
		this.DidSubmit = false;
		this.CachedText = this.value; // cache the text
	}

	private void OnDeselectEvent()
	{
		if (!this.DidSubmit)
		{
			// if not submit, then fall back to the cached text
			this.value = this.CachedText;
		}
	}

	private void OnSubmitEvent()
	{
		this.DidSubmit = true;
		// Selection is dropped after submit; because DidSubmit is already true, the submitted
		// value is kept.
		this.isSelected = false;
	}
	#endregion

	private void OnEnable()
	{
		this.UpdateLabelAOE();
	}
    
	protected override void OnSelect(bool isSelected)
	{
		base.OnSelect(isSelected);

		if (isSelected)
		{
			EventDelegate.Execute(this.onSelect);
		}
		else
		{
			EventDelegate.Execute(this.onDeselect);
		}

		// Recolouring runs after the deselect delegates, so it sees the final value, including any
		// restored text.
		if (!isSelected)
		{
			this.UpdateLabelAOE();
		}
    }

	private void Initialize()
	{                                                              
        if (isInit)
        {
            return;
        }

		// Returning early leaves isInit false, so the next UpdateLabelAOE call tries again once a
		// label exists.
		if (null == label)
		{
			return;
		}

        // Put the place holder in the label
		if (!string.IsNullOrEmpty(this.emptyDictionaryKey)
		    && null != Model.Instance)
        {
			this.defaultText = Model.Instance.D.UIDicMapping.Get(this.emptyDictionaryKey);
        }

		if (null == labelAoe)
		{
			labelAoe = label.GetComponent<UILabelAOE>();
		}

		if (null != labelAoe)
		{
			// When a UILabelAOE is present, its tint scales both the active text colour and the
			// caret colour.
			this.activeTextColor = labelAoe.Tint * UILabelAOE.GetColorByType(this.SelectColorType);
			this.caretColor = labelAoe.Tint * UILabelAOE.GetColorByType(UILabelAOE.FontColorType.Default);
		}
		else
		{
			this.activeTextColor = UILabelAOE.GetColorByType(this.SelectColorType);
			this.caretColor = UILabelAOE.GetColorByType(UILabelAOE.FontColorType.Default);
		}
	
		isInit = true;
	}

	private void UpdateLabelAOE()
	{
		if (!isInit)
		{
			this.Initialize();
		}

		if (null == label)
		{
			return;
		}

		if (null != labelAoe)
		{
			if (string.IsNullOrEmpty(this.value))
			{
				labelAoe.FontColor = this.UninputColorType;
			}
			else
			{
				labelAoe.FontColor = this.UnselectColorType;
			}
		}
		else
		{
			if (string.IsNullOrEmpty(this.value))
			{
				label.color = UILabelAOE.GetColorByType(this.UninputColorType);
			}
			else
			{
				label.color = UILabelAOE.GetColorByType(this.UnselectColorType);
			}
		}
	}

	private char ValidateLength(string text, int charIndex, char addedChar)
	{
		if (this.CharactorLimitAOE == 0)
		{
			return addedChar;
		}
		// The added character is accepted only while the current text is under the limit. With a
		// limit of 10, text of length 9 accepts the character and text of length 10 gets '\0',
		// which NGUI treats as a rejection.
		if (this.CharactorLimitAOE > Model.Instance.D.TextService.GetTextLength(text))
		{
			return addedChar;
		}

		return '\0';
	}
}
