/*
 * Detects a quick swipe on the loading story background and forwards the total drag vector to
 * LoadingStoryScreen.OnSwipe.
 */
using UnityEngine;

public class LoadingStoryBackground : MonoBehaviour
{
    [SerializeField]
    private LoadingStoryScreen loadingStoryScreen;

    private bool isPressDown = false;
    private Vector2 movePos = Vector2.zero;
    private float time = 0f;
    private float swipeDuration = 0.31f;

    private void OnPress(bool isPress)
    {
        isPressDown = isPress;

        if (isPress)
        {
            movePos = Vector2.zero;
            time = 0f;
        }
        else if (time < swipeDuration)
        {
            // A swipe needs a release within swipeDuration seconds and a squared distance above
            // 2500, which is a length over 50. For example, a drag of (30, 45) gives 900 + 2025 =
            // 2925, so it counts.
            var dis = movePos.x * movePos.x + movePos.y * movePos.y;
            if (dis > 2500)
            {
                loadingStoryScreen.OnSwipe(movePos);
            }
        }
        else
        {
            time = 0f;
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (isPressDown)
        {
            movePos += delta;
        }
    }

    private void Update()
    {
        if (isPressDown)
        {
            time += Time.deltaTime;
        }
    }
}
