/*
 * Runs an action after lag seconds through a coroutine on this component, which stops if its
 * GameObject is disabled or destroyed first.
 */
using UnityEngine;
using System;
using System.Collections;

public class LagMakerForDebug : MonoBehaviour
{
  public float lag = 2f;

  public void WaitAndThenDo(Action action)
  {
    StartCoroutine(WaitAndThenDoCoroutine(action));
  }

  IEnumerator WaitAndThenDoCoroutine(Action action)
  {
    yield return new WaitForSeconds(lag);
    action();
  }
}
