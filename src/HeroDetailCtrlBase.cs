/*
 * Shared shape of the controllers that drive HeroDetailScreen: the shown hero, two flags the
 * screen checks when it becomes active, default visibility properties, and empty button handlers
 * that subclasses override.
 */
using DataModel;

public abstract class HeroDetailCtrlBase
{
    public IHero hero;
    public bool shouldClose;
    public bool sellOut;

    #region Properties
    public abstract UISceneAttributes Attributes { get; }
    public virtual string Name { get { return string.Empty; } }
    public virtual bool VisibleExp { get { return true; } }
    public virtual bool VisibleFooter { get { return false; } }
    public virtual bool VisibleSecretBoxFooter { get { return false; } }
    #endregion

    #region Buttons Event
    public virtual void OnEnchantClick() { }
    public virtual void OnSellClick() { }
    public virtual void OnSecretBoxClick() { }
    #endregion
}
