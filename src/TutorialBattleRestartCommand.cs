/*
 * Restarts the battle behind a fade. The restart happens only after the fade-out finishes, and the
 * callback runs only after the following fade-in finishes.
 */
using UnityEngine;

public class TutorialBattleRestartCommand : AbstractTutorialCommand
{
    private  System.Action callback;

    public TutorialBattleRestartCommand(System.Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot) 
        : base(node, button, effectRoot, 0)
    {
        this.callback = callback;
    }

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get { return true; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();



        // The fade calls are asynchronous. The SetTapArea call after this block therefore runs as
        // soon as the fade-out starts, before Restart, while IsComplete already reports true.
        Fade.Instance.FadeOut(isfadeIn =>
        {
            Restart();

            Fade.Instance.FadeIn(isfadeOut =>
            {
                if (this.callback != null)
                {
                    this.callback();
                }
            });
        });
        SetTapArea(Vector3.zero, Vector3.zero);
    }

    void Restart()
    {
        Battle.BattleBaseCtrl.NormalInstance.Restart();
    }
}
