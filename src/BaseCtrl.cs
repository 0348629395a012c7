/*
 * Gives each controller an AwakeCtrl step. It instantiates the Game prefab from Resources when no
 * object named Game exists, otherwise takes Game.Instance, and then registers the controller with
 * it.
 */
using UnityEngine;
using Daughters;
using AtlasManager;

public abstract class BaseCtrl : MonoBehaviour
{
    protected BaseCtrl()
    {
    }

    protected void AwakeCtrl()
    {
        Game cur_game = null;
        if (GameObject.Find("Game") == null)
        {
            cur_game = (GameObject.Instantiate(Resources.Load("Prefabs/Common/Game")) as GameObject).GetComponent<Game>();
        }
        else
        {
            cur_game = Game.Instance;
        }
        cur_game.SetCtrl(this);
    }
}
