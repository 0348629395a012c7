/*
 * Fills a widget from a localization key once Start has run and again on every later enable. The
 * key is looked up in the model's UI mapping, falling back to Sisters.Localizer.Translate. The
 * result becomes a label's text, an input's default text, or a sprite name.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/AOE/Interaction/UILocalizeAOE")]
[ExecuteInEditMode]
public class UILocalizeAOE : MonoBehaviour
{
    [SerializeField] private String key;

    public String Key
    {
       get
       {
	       return key;
       }
       set
       {
           if (key != value) 
           {
                key = value;
	            OnLocalize();
           }
       }
    }

    public string value
    {
        set
        {
            // Empty results are ignored, so a missing translation leaves the widget as it was.
            if (!string.IsNullOrEmpty(value))
            {
                var w = GetComponent<UIWidget>();
                var lbl = w as UILabel;
                var sp = w as UISprite;

                if (lbl != null)
                {
                    UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

                    // When the label is the input's own label, the text goes to defaultText
                    // instead of the label.
                    if (input != null && input.label == lbl) input.defaultText = value;
                    else lbl.text = value;
                }
                else if (sp != null)
                {
                    sp.spriteName = value;
                    sp.MakePixelPerfect();
                }
            }
        }
    }

	void OnEnable ()
    {
		if (mStarted) OnLocalize();
	}

    bool mStarted = false;

    void Start ()
    {
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize()
    {
        if (Model.Instance == null)
            return;

        if (String.IsNullOrEmpty(key))
        {
            var label = GetComponent<UILabel>();
            if (label != null)
                key = label.text;
        }

        if (!String.IsNullOrEmpty(key))
        {
            String translatedKey = Model.Instance.D.UIDicMapping.Get(key);
            if (String.IsNullOrEmpty(translatedKey))
                translatedKey = Sisters.Localizer.Translate(key);

            value = translatedKey;
        }
    }
}
