/*
 * Reveals a label's text one character at a time. Enabling captures the full text and clears
 * progress, and Update then shows a growing prefix at CharsPerSecond. Once the whole text is shown
 * it runs onFinished once and stops until the label's text is changed from elsewhere.
 */
using UnityEngine;

[AddComponentMenu("NGUI/AOE/Interaction/Label Typewriter")]
[RequireComponent(typeof(UILabel))]
public class UILabelTypewriter : MonoBehaviour
{
	private UILabel m_label;
	private string m_text;
	private int m_offset;
	private float m_nextChar;
	private bool m_running;
	public int CharsPerSecond = 40;

	[HideInInspector]
	public System.Collections.Generic.List<EventDelegate> onFinished = new System.Collections.Generic.List<EventDelegate>();

	void Awake()
	{
		m_label = GetComponent<UILabel>();
		if (m_label == null)
		{
			throw new UnityException("UILabelTypewriter needs to be placed with an UILabel");
		}
		// Encoding and symbols are turned off so each prefix is drawn as plain characters.
		m_label.supportEncoding = false;
		m_label.symbolStyle = NGUIText.SymbolStyle.None;
	}

	void OnEnable()
	{
		Reset();
	}

	private void Reset()
	{
		m_text = m_label.text;		
		m_offset = 0;
		m_nextChar = 0f;
        m_running = true;
	}

	void Update()
	{	
		// reset if the text got changed from the outside
		if (!m_running && m_label.text != m_text)
		{
			Reset();
		}
		
		if (m_running)
		{			
			if (m_offset < m_text.Length)
			{					
            	if (m_nextChar <= RealTime.time)
            	{
            		// Clamped to at least 1 so the delay never divides by zero. A value of 40
            		// gives a 0.025 s delay, but at most one character appears per frame.
            		CharsPerSecond = Mathf.Max(1, CharsPerSecond);

            	    float delay = 1.0f / CharsPerSecond;

            	    m_nextChar = RealTime.time + delay;
            		
					m_label.text = m_text.Substring(0, ++m_offset);
                }    
			}
			else
			{
				EventDelegate.Execute(onFinished);
				m_running = false;
			}
		}
	}

}
