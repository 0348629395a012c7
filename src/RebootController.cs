/*
 * Soft-restarts the game. Execute switches to the RebootTrampoline scene, or returns false if
 * already there. That scene's Start coroutine tears down managers, the Model object and cached
 * state, forces garbage collection, waits for unused assets to unload and then loads the Opening
 * scene.
 */
using UnityEngine;
using System.Collections;
using Chat;
using AtlasManager;
using DataModelImplements;
using Jackpot.Network;

public class RebootController : MonoBehaviour {
	public static bool Execute(bool isForced = true)
	{
		if (Application.loadedLevelName == SceneName.RebootTrampoline.ToString())
		{
			return false;
		}
		if (isForced)
		{
			Game.Instance.ForcedChangeScene(SceneName.RebootTrampoline, true, null);
		}
		else
		{
			Game.Instance.ChangeScene(SceneName.RebootTrampoline, true, null);
		}
		return true;
	}
	
	IEnumerator Start()
	{
		// Waits one frame after the scene loads before starting the teardown.
		yield return null;

		UISceneManager.Destroy ();

		ChatManager.CleanOnReboot();
		SoundManager.CleanOnReboot();
		ReplaceAtlasTextureService.CleanOnReboot();
		
		Daughters.ResourceManagerImpl[] resourceManagers = FindObjectsOfType(typeof(Daughters.ResourceManagerImpl)) as Daughters.ResourceManagerImpl[];
		
		foreach (Daughters.ResourceManagerImpl rmgr in resourceManagers)
		{
			Destroy(rmgr.gameObject);
		}

		if (Battle.SyncBattle.PhotonConnector.instance != null) {
			Destroy (Battle.SyncBattle.PhotonConnector.instance);
		}

        SocialServiceManager.PlatformGameService.ResetFlag();

		Destroy (Model.Instance.gameObject);
		
		Application.RegisterLogCallback(null);
		
		G.Clear ();

		DeviceInfo.Destroy ();
		
		Config.Clean ();
		
		// Collects, waits for finalizers, then collects again so that objects released by
		// finalizers are reclaimed before assets are unloaded.
		System.GC.Collect ();
		System.GC.WaitForPendingFinalizers ();
		System.GC.Collect ();
		
		AsyncOperation asyncOp = Resources.UnloadUnusedAssets();
		
		while ( !asyncOp.isDone )
		{
			yield return null;
		}
		
		yield return null;
		
		Application.LoadLevel(SceneName.Opening.ToString());
    }
}
