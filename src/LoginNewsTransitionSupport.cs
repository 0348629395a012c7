/*
 * Extension methods that give any ILoginNewsTransitionSupport implementer one-call jumps to the
 * shop category, the enchant hero list, the secret box and the pre-battle mode selection screen.
 * None of them reads the receiver, which only makes the methods available.
 */
using Daughters;
using Sisters;
using UnityEngine;

public static class LoginNewsTransitionSupport
{

    public static void TransitionToShop(this ILoginNewsTransitionSupport obj, ShopBase.CategoryType type)
    {
        ShopBase.Show(new TransitionFade(), type, true, null);
    }

    public static void TransitionToCompose(this ILoginNewsTransitionSupport obj)
    {
        HeroListScreen.ShowEnchantHeroList(null);
    }

    public static void TransitionToSecretBox(this ILoginNewsTransitionSupport obj)
    {
        SecretBoxScreen.Show();
    }

    public static void TransitionToPreBattle(this ILoginNewsTransitionSupport obj)
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/PreBattle/ModeSelection", new TransitionFade(), Daughters.CategoryEnum.PreBattle);
    }

}
