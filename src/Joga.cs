/*
 * Startup splash screen shown as a UI scene with a fade transition. Setup shows either the
 * Japanese or the non-Japanese pair of objects, based on the device language. After MaxDisplayTime
 * seconds, a click or the back key, the screen moves on to Title.
 */
using UnityEngine;

public class Joga : UISceneNode
{
    public const float MaxDisplayTime = 5f;
    [SerializeField]
    private GameObject jpObj1 = null;
    [SerializeField]
    private GameObject jpObj2 = null;
    [SerializeField]
    private GameObject otherObj1 = null;
    [SerializeField]
    private GameObject otherObj2 = null;
    private float displayTimer = 0f;

    public override string Name
    {
        get { return "Joga"; }
    }

    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.None; }
    }

    public static void Show()
    {
        UISceneManager.Instance.AddScreen("Prefabs/Startup/Joga", new TransitionFade(0f), Daughters.CategoryEnum.Opening, (go) => go.GetComponent<Joga>().Setup(), true, false);
    }

    void Update()
    {
        // Time accumulates each frame. Once it reaches 5 seconds, OnClickScreen runs and resets
        // the timer, so the countdown starts over.
        if (displayTimer < MaxDisplayTime)
        {
            displayTimer += Time.deltaTime;
        }
        else
        {
            OnClickScreen();
        }
    }

    public void Setup()
    {
        displayTimer = 0f;
        bool isJa = DeviceInfo.Instance.LanguageCode == Sisters.LanguageCode.ja;
        jpObj1.SetActive(isJa);
        jpObj2.SetActive(isJa);
        otherObj1.SetActive(!isJa);
        otherObj2.SetActive(!isJa);
    }

    public override void OnBackKey()
    {
        OnClickScreen();
    }

    public void OnClickScreen()
    {
        displayTimer = 0f;
        Title.Show();
    }
}
