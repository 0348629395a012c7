/*
 * Runs coroutines on this MonoBehaviour, including a delayed call of an action after a number of
 * seconds; they stop when this GameObject is deactivated or destroyed.
 */
using System.Collections;
using UnityEngine;

public class CoroutineLauncher : MonoBehaviour {
    
    public Coroutine Launch(IEnumerator coroutine) {
        return this.StartCoroutine(coroutine);
    }
    
    public Coroutine Launch(float waitTime, System.Action executeFunc) {
        return Launch(ExecTimerEvent(waitTime, executeFunc));
    }
    
    public void Stop(Coroutine coroutine) {
        this.StopCoroutine(coroutine);
    }
    
    IEnumerator ExecTimerEvent(float waitTime, System.Action executeFunc) {
        yield return new WaitForSeconds(waitTime);
        executeFunc();
    }
}
