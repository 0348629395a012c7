/*
 * Shows a dialog that lists the deck's passive effects. Show fetches the list first and opens an
 * error dialog instead when the list is empty. Otherwise it preloads both cell prefabs behind the
 * loading indicator, adds the screen and hands it the same list. The nested protocol builds a
 * civilization or technology cell for each row and unspawns cells when they are retired.
 */
using UnityEngine;
using DataModel;
using Daughters;
using System;
using System.Collections.Generic;

public class DeckPassiveEffectDetail : UISceneNode
{
    [SerializeField]
    private UIJITContent jitContent;

    public override UISceneAttributes Attributes
    {
        get 
        {
            return UISceneAttributes.StrongDialog;    
        }
    }

    public override string Name
    {
        get 
        {
            return "Deck Passive Effect";    
        }
    }

    /// <summary>
    /// The back key closes the dialog the same way as the close button.
    /// </summary>
    public override void OnBackKey()
    {
        base.OnBackKey();
        OnCloseClick();
    }

    public void OnCloseClick()
    {
        UISceneManager.Instance.RemoveScreen(false);
    }

    public static void Show()
    {
        var effectList = Model.Instance.D.DeckService.GetDeckPassiveEffectList();

        if (effectList.Count == 0)
        {
            ShowEmptyError();
            return;
        }

        // The screen is added in the command's completion callback, so the cell prefabs that
        // CellAt spawns are requested before the list is built.
        var command = new PreloadCommand();
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
            {
                UISceneManager.Instance.AddScreen("Prefabs/Deck/DeckPassiveEffectDetail", new TransitionDialog(), CategoryEnum.Deck, (go) => 
                    {
                        // Receives the list fetched above, so the dialog shows exactly the entries
                        // that were checked for emptiness.
                        go.GetComponent<DeckPassiveEffectDetail>().Setup(effectList);
                    }, false);
            });
    }



    private static void ShowEmptyError()
    {
        UICommonDialog.Show(
            Model.Instance.D.UIDicMapping.Get("DECK_ERROR_EFFECT_EMPTY_DES"), 
            UICommonDialog.ButtonStyle.Positive,
            Model.Instance.D.UIDicMapping.Get("DECK_ERROR_EFFECT_EMPTY_OK"));    
    }

    private class PreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// required counts the loads that were queued and done counts the ones that have finished;
        /// when both prefabs are already reserved, nothing is queued and isDone is true at once.
        /// </summary>
        private int required = 0;
        private int done = 0;

        public bool isDone
        {
            get 
            {
                return required == done;   
            }   
        }

        public void Process()
        {
            if (!ResourceManager.ReserveIfContains("Prefabs/Deck/DeckPassiveCivEffectCell"))
            {
                required ++;
                ResourceManager.AddLoadRequest("Prefabs/Deck/DeckPassiveCivEffectCell", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (t,s) => 
                    {
                        done++;
                    });
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Deck/DeckPassiveTechEffectCell"))
            {
                required ++;
                ResourceManager.AddLoadRequest("Prefabs/Deck/DeckPassiveTechEffectCell", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (t,s) => 
                    {
                        done++;
                    });
            }
        }
    }

    public void Setup(IList<IDeckPassiveEffect> effectList)
    {
        // The protocol supplies the length, the cells and the retirement for the content, all from
        // this list.
        jitContent.proto = new DeckPassiveListProtocol(effectList, jitContent);
    }
    
    protected override void OnShowing()
    {
        base.OnShowing();   
        jitContent.Populate(0, 0, 0);
    }

    public override void OnUnspawn ()
    {
        // Empties the content before the base unspawn runs.
        jitContent.Empty();
        base.OnUnspawn ();
    }

    public class DeckPassiveListProtocol : JITContentProtocol
    {
        IList<IDeckPassiveEffect> effectList;
        UIJITContent jitContent;

        public DeckPassiveListProtocol(IList<IDeckPassiveEffect> effects, UIJITContent jitContent)
        {
            this.effectList = effects;
            this.jitContent = jitContent;
        }

        public override int Len
        {
            get 
            {
                return effectList.Count;    
            }
        }

        public override UIWidget CellAt(int index)
        {
            // Indices outside the list yield null instead of throwing.
            if (index > this.effectList.Count - 1 || index < 0)
            {   
                return null;
            }

            if ( effectList[index].Source == DeckPassiveSource.Civilization )
            {
                var civCell = ResourceManager.Spawn("Prefabs/Deck/DeckPassiveCivEffectCell", jitContent.transform, CategoryEnum.Deck, true );
                // Civilization cells use the player's current civilization ID, not a value taken
                // from the effect.
                civCell.GetComponent<DeckPassiveCivEffectCell>().Setup( Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID, effectList[index] );

                return civCell.GetComponent<UIWidget>();
            }
            else if (effectList[index].Source == DeckPassiveSource.Technology)
            {
                var techCell = ResourceManager.Spawn("Prefabs/Deck/DeckPassiveTechEffectCell", jitContent.transform, CategoryEnum.Deck, true);
                techCell.GetComponent<DeckPassiveTechEffectCell>().Setup(effectList[index]);

                return techCell.GetComponent<UIWidget>();
            }
            else
            {
                // Only Civilization and Technology sources have cell prefabs; any other source
                // throws.
                throw new NotImplementedException("not supported type");
            }
        }

        public override void Retire(UIWidget cell)
        {
            // Returns each retired cell through ResourceManager, matching the Spawn in CellAt.
            ResourceManager.Unspawn(cell.gameObject);
        }
    }
}
