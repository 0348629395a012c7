/*
 * Runs SkippedUpdate on subclasses once every 10, 15 or 30 frames instead of every frame,
 * spreading them over frames. Enabled instances sit in one static list per rate; on frame f,
 * MasterUpdate calls the slots whose index equals f modulo the rate, so frame 23 runs 10-rate
 * slots 3, 13, 23 and so on. Disabled instances leave a null slot instead of shifting the list, so
 * every other instance keeps its index and frame. FrameSkips must return the same rate in OnEnable
 * and OnDisable, or Remove searches the wrong list and logs a warning.
 */
using UnityEngine;

public class SkippedUpdateBehaviour : MonoBehaviour
{
    public enum Rate
    {
        Every10,
        Every15,
        Every30
    }

    static BetterList<SkippedUpdateBehaviour> Every10s = new BetterList<SkippedUpdateBehaviour>();
    static BetterList<SkippedUpdateBehaviour> Every15s = new BetterList<SkippedUpdateBehaviour>();
    static BetterList<SkippedUpdateBehaviour> Every30s = new BetterList<SkippedUpdateBehaviour>();

    /// <summary>
    /// Shared by all runners, so several SkippedUpdateRunner objects still update each slot once
    /// per frame.
    /// </summary>
    static int lastFrame = -1;

    protected virtual Rate FrameSkips() { return Rate.Every30; }

    protected virtual void SkippedUpdate()
    {

    }

    protected virtual void OnEnable()
    {
        Add(this);
    }

    protected virtual void OnDisable()
    {
        Remove(this);
    }

    static void Add(SkippedUpdateBehaviour behaviour)
    {
        switch (behaviour.FrameSkips())
        {
            case Rate.Every10: AddToFirstNullPlace(Every10s, behaviour); break;
            case Rate.Every15: AddToFirstNullPlace(Every15s, behaviour); break;
            case Rate.Every30: AddToFirstNullPlace(Every30s, behaviour); break;
            default: throw new UnityException("shouldnt happen");
        }
    }

    static void Remove(SkippedUpdateBehaviour behaviour)
    {
        switch (behaviour.FrameSkips())
        {
            case Rate.Every10: ReplaceWithNull(Every10s, behaviour); break;
            case Rate.Every15: ReplaceWithNull(Every15s, behaviour); break;
            case Rate.Every30: ReplaceWithNull(Every30s, behaviour); break;
            default: throw new UnityException("shouldnt happen");
        }
    }

    public static void MasterUpdate()
    {
        int currentFrame = Time.frameCount;

        if (lastFrame == currentFrame)
        {
            return;
        }

        lastFrame = currentFrame;

        int remainder;

        remainder = currentFrame % 10;
        // Starting at the remainder and stepping by the rate visits each slot exactly once per
        // rate frames.
        for (int i = remainder; i < Every10s.size; i += 10)
        {
            SkippedUpdateBehaviour item = Every10s[i];

            if (item != null)
            {
                item.SkippedUpdate();
            }
        }


        remainder = currentFrame % 15;

        for (int i = remainder; i < Every15s.size; i += 15)
        {
            SkippedUpdateBehaviour item = Every15s[i];

            if (item != null)
            {
                item.SkippedUpdate();
            }
        }

        remainder = currentFrame % 30;

        for (int i = remainder; i < Every30s.size; i += 30)
        {
            SkippedUpdateBehaviour item = Every30s[i];

            if (item != null)
            {
                item.SkippedUpdate();
            }
        }
    }

    /// <summary>
    /// Reusing the first null slot keeps the list from growing when instances toggle on and off.
    /// </summary>
    private static void AddToFirstNullPlace(BetterList<SkippedUpdateBehaviour> lst, SkippedUpdateBehaviour item)
    {
        int i;

        bool found = false;

        for (i = 0; i < lst.size; i++)
        {
            if (lst[i] == null)
            {
                found = true;
                break;
            }
        }

        if (found)
        {
            lst[i] = item;
        }
        else
        {
            lst.Add(item);
        }
    }

    private static void ReplaceWithNull(BetterList<SkippedUpdateBehaviour> lst, SkippedUpdateBehaviour item)
    {
        for (int i = 0, imax = lst.size; i < imax; ++i)
        {
            if (lst[i] == item)
            {
                lst[i] = null;
                return;
            }
        }

        Debug.LogWarning("could not find behaviour in the list. very strange.");
    }
}
