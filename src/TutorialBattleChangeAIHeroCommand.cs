/*
 * Points the player at the hero ring-menu button for a given AI mode. When the tutorial step
 * completes, it presses that button and closes the menu and the footer. SetUp finds the button,
 * works out its position relative to the UI root for the effect, and clones the button above the
 * tutorial layer. Complete uses the target that SetUp stored.
 */
using static Battle.Hero;

public sealed class TutorialBattleChangeAIHeroCommand : AbstractTutorialCommand
{
    private  UIButtonAOE target;
    /// <summary>
    /// The ATKMode default is always replaced by the constructor argument.
    /// </summary>
    private HeroAIGroupID aiType = HeroAIGroupID.ATKMode;

    #region constructor

    public TutorialBattleChangeAIHeroCommand(HeroAIGroupID  aiType, ITutorialNode node, UIButtonAOE button, UnityEngine.Transform effectRoot) 
        : base(node, button, effectRoot, 0)
    {
        this.aiType = aiType;
    }
    #endregion 



    #region AbstractTutorialCommand メソッド

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get {  return true; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();

        target = Battle.UI.HeroRingMenu.Menu.GetButtonItem(aiType);

        if(target != null)
        {
            var effectPos = target.transform.localPosition;

            // Starting from the button, each pass adds the parent's localPosition and then steps
            // up one level. The loop stops once the current transform is the UI root, so the
            // root's own offset is included. For example, a button at (10, 0, 0) under a panel at
            // (5, 20, 0) under a root at (0, 0, 0) gives (15, 20, 0). Scale and rotation are
            // ignored.
            for(var parent = target.transform; parent != UISceneManager.Instance.Root.transform; parent = parent.parent)
            {
                effectPos += parent.parent.localPosition;
            }

            
            this.CloneTarget(target);

            ShowEffect(effectPos, UnityEngine.Quaternion.Euler(0F, 180F, 0F));
        }


    }

    public override bool Complete()
    {
        if (base.Complete())
        {
            // Runs only after base.Complete accepts the step. It invokes the button's onClick
            // handlers as if the button were tapped, then closes the ring menu if one exists and
            // hides the footer window.
            EventDelegate.Execute(target.buttonEvent.onClick);
            if(Battle.UI.HeroRingMenu.Menu != null)
            {
                Battle.UI.HeroRingMenu.Menu.Close();
            }
            Battle.UI.BattleUIFooter.Instance.HideFooterWindow();

           
            return true;
        }
        return false;
    }

    #endregion
}
