// Stand-in for Photon Unity Networking (PUN classic): PhotonView, which calls the [PunRPC] methods
// of the MonoBehaviours on its GameObject by reflection for the targets that include this
// process's player, and sends the RPC through Photon's cloud (see PhotonNetwork) to the view of the
// same id of the room's other players (all of them, or the master client), written from the calls
// in src/.
using System;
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
		parameters = parameters ?? new object[0];
		bool local = target == PhotonTargets.All || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
		if (PhotonNetwork.room != null && (target != PhotonTargets.MasterClient || !local))
			PhotonNetwork.Send("rpc", "view", viewID, "method", methodName, "target", target.ToString(), "args", parameters.Select(ExitGames.Client.Photon.PhotonPeer.Write).ToList());
		if (local) Invoke(methodName, parameters, PhotonNetwork.player);
	}

	// Calls the [PunRPC] methods of that name whose parameters take these (an enum from its number).
	internal void Invoke(string methodName, object[] parameters, PhotonPlayer sender)
	{
		if (rpcMonoBehaviours == null) RefreshRpcMonoBehaviourCache();
		var info = new PhotonMessageInfo(sender, PhotonNetwork.time, this);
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
				for (int i = 0; i < parameters.Length; i++)
					if (types[i].ParameterType.IsEnum && parameters[i] != null && !types[i].ParameterType.IsInstanceOfType(args[i])) {
						if (args == parameters) args = (object[])parameters.Clone();
						args[i] = Enum.ToObject(types[i].ParameterType, args[i]);
					}
				found = true;
				method.Invoke(behaviour, args);
			}
		}
		if (!found) Debug.LogError("PhotonView.RPC: no [PunRPC] method " + methodName + " with " + parameters.Length + " parameters on " + name);
	}
}
