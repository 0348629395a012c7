/*
 * Runs its onClick delegate list when OnClick is received, with its enabled state tied to a
 * collider. isEnabled is true only when the component is enabled and either a 3D or a 2D collider
 * is enabled. Setting isEnabled toggles the 3D collider if there is one, otherwise the 2D
 * collider, and otherwise the component itself. The static current refers to the clicking button
 * while its delegates run.
 */
using System.Collections.Generic;
using UnityEngine;

/*!
 * A drastically simpler UIButton
 * Doesn't have event processing, emitting, centering, sprites, changing hover states, etc; anything requiring textures.
 */

public class UISimplestButton : MonoBehaviour
{
    /// <summary>
    /// While one button's delegates are executing, a click on any other button is ignored because
    /// current is not null.
    /// </summary>
    public static UISimplestButton current;

    [SerializeField]
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        get
        {
            if (!enabled)
                return false;

            Collider boxCollider = collider;

            if (boxCollider && boxCollider.enabled)
                return true;

            Collider2D boxCollider2D = GetComponent<Collider2D>();

            return boxCollider2D && boxCollider2D.enabled;
        }
        set
        {
            // The setter does nothing when the value already matches.
            if (isEnabled != value)
            {
                Collider boxCollider = collider;

                if (boxCollider != null)
                    boxCollider.enabled = value;
                else
                {
                    Collider2D boxCollider2d = GetComponent<Collider2D>();
                    if (boxCollider2d != null)
                        boxCollider2d.enabled = value;
                    else
                        enabled = value;
                }
            }
        }
    }

    private void OnClick()
    {
        if (current == null && isEnabled)
        {
            // current is set only for the duration of Execute and is then cleared.
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}
