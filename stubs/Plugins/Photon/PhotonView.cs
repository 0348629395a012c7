// Stand-in for Photon Unity Networking (PUN classic): PhotonView, which calls the [PunRPC] methods
// of the MonoBehaviours on its GameObject by reflection for the targets that include this
// process's player, written from the calls in src/.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public List<Component> ObservedComponents = new List<Component>();
	public ViewSynchronization synchronization;
	public int ownerId;
	int id;
	MonoBehaviour[] rpcMonoBehaviours;

	public int viewID
	{
		get { return id; }
		set
		{
			id = value;
			PhotonNetwork.networkingPeer.RegisterPhotonView(this);
			if (ownerId == 0 && value > 0) ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
		}
	}

	public void TransferOwnership(int newOwnerId) { ownerId = newOwnerId; }

	public void TransferOwnership(PhotonPlayer newOwner) { TransferOwnership(newOwner.ID); }

	public void RefreshRpcMonoBehaviourCache()
	{
		rpcMonoBehaviours = GetComponents<MonoBehaviour>();
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (PhotonNetwork.room == null && !PhotonNetwork.offlineMode) {
			Debug.LogWarning("PhotonView.RPC " + methodName + ": not in a room");
			return;
		}
		bool local = target == PhotonTargets.All || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
		if (!local) return; // every other player of the room would get it; this process has none
		if (rpcMonoBehaviours == null) RefreshRpcMonoBehaviourCache();
		parameters = parameters ?? new object[0];
		var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
		bool found = false;
		foreach (var behaviour in rpcMonoBehaviours) {
			if (behaviour == null) continue;
			foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true)) continue;
				var types = method.GetParameters();
				object[] args = parameters;
				if (types.Length == parameters.Length + 1 && types[types.Length - 1].ParameterType == typeof(PhotonMessageInfo))
					args = parameters.Concat(new object[] { info }).ToArray();
				else if (types.Length != parameters.Length) continue;
				found = true;
				method.Invoke(behaviour, args);
			}
		}
		if (!found) Debug.LogError("PhotonView.RPC: no [PunRPC] method " + methodName + " with " + parameters.Length + " parameters on " + name);
	}
}
