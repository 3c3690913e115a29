// Stand-in for PUN's PhotonView: a networked object's id and owner; RPCs are dispatched by name and parameter types to [PunRPC] methods on its GameObject.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

	public int ownerId;
	public object[] instantiationData;

	[SerializeField]
	private int registeredViewId;

	public int viewID
	{
		get { return registeredViewId; }
		set
		{
			PhotonView registered;
			if (registeredViewId != 0 && views.TryGetValue(registeredViewId, out registered) && ReferenceEquals(registered, this)) {
				views.Remove(registeredViewId);
			}
			registeredViewId = value;
			if (value != 0) {
				views[value] = this;
			}
		}
	}

	public PhotonPlayer owner
	{
		get { return ownerId == 0 ? null : PhotonPlayer.Find(ownerId); }
	}

	public bool isMine
	{
		get
		{
			bool ownerActive = ownerId != 0 && PhotonPlayer.Find(ownerId) != null;
			return (ownerId != 0 && ownerId == PhotonNetwork.player.ID) || (!ownerActive && PhotonNetwork.isMasterClient);
		}
	}

	void Awake()
	{
		PhotonView registered;
		// A view whose id is 0, or whose id another live view holds, gets a newly allocated id
		// here, where PUN's Awake only registers a nonzero id and leaves 0 unassigned.
		if (registeredViewId == 0 || (views.TryGetValue(registeredViewId, out registered) && !ReferenceEquals(registered, this) && registered != null)) {
			viewID = PhotonNetwork.AllocateViewID();
		} else {
			viewID = registeredViewId;
		}
	}

	void OnDestroy()
	{
		PhotonView registered;
		if (views.TryGetValue(registeredViewId, out registered) && ReferenceEquals(registered, this)) {
			views.Remove(registeredViewId);
		}
	}

	public static PhotonView Find(int viewID)
	{
		PhotonView view;
		if (!views.TryGetValue(viewID, out view)) {
			return null;
		}
		if (view == null) {
			views.Remove(viewID);
			return null;
		}
		return view;
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!CanSend(methodName)) {
			return;
		}
		PhotonNetwork.SendToRemotes(methodName, target, PhotonNetwork.player);
		switch (target) {
			case PhotonTargets.All:
				ExecuteRpc(methodName, parameters, PhotonNetwork.player);
				break;
			case PhotonTargets.MasterClient:
				if (PhotonNetwork.isMasterClient) {
					ExecuteRpc(methodName, parameters, PhotonNetwork.player);
				}
				break;
		}
	}

	// An RPC that the remote player sender sent through this view: it runs here when target reaches the local player.
	public void RpcFrom(PhotonPlayer sender, string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!CanSend(methodName)) {
			return;
		}
		PhotonNetwork.SendToRemotes(methodName, target, sender);
		if (target != PhotonTargets.MasterClient || PhotonNetwork.isMasterClient) {
			ExecuteRpc(methodName, parameters, sender);
		}
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == null) {
			Debug.LogError("RPC " + methodName + " can't be sent: the target player is null.");
			return;
		}
		if (!CanSend(methodName)) {
			return;
		}
		if (targetPlayer == PhotonNetwork.player) {
			ExecuteRpc(methodName, parameters, PhotonNetwork.player);
		} else {
			// A remote target only gets the method name added to its ReceivedRpcs: the parameters
			// are dropped and no method runs for that player, where PUN sends the call over the
			// network.
			targetPlayer.ReceivedRpcs.Add(methodName);
		}
	}

	private bool CanSend(string methodName)
	{
		// As PUN: offline too, an RPC needs a room (offline mode's room comes from CreateRoom or JoinRoom).
		if (PhotonNetwork.inRoom) {
			return true;
		}
		Debug.LogWarning("RPC " + methodName + " dropped: the client is not in a room.");
		return false;
	}

	private void ExecuteRpc(string methodName, object[] parameters, PhotonPlayer sender)
	{
		if (parameters == null) {
			parameters = new object[0];
		}
		bool found = false;
		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
			if (behaviour == null) {
				continue;
			}
			foreach (MethodInfo method in PhotonNetwork.FindMethods(behaviour.GetType(), methodName)) {
				if (!method.IsDefined(typeof(PunRPC), true)) {
					continue;
				}
				ParameterInfo[] methodParameters = method.GetParameters();
				object[] callArgs = null;
				if (methodParameters.Length == parameters.Length && PhotonNetwork.ParametersMatch(methodParameters, parameters, parameters.Length)) {
					callArgs = parameters;
				} else if (methodParameters.Length == parameters.Length + 1 && methodParameters[parameters.Length].ParameterType == typeof(PhotonMessageInfo) && PhotonNetwork.ParametersMatch(methodParameters, parameters, parameters.Length)) {
					callArgs = new object[parameters.Length + 1];
					parameters.CopyTo(callArgs, 0);
					callArgs[parameters.Length] = new PhotonMessageInfo(sender, Time.time, this);
				}
				if (callArgs == null) {
					continue;
				}
				found = true;
				try {
					method.Invoke(behaviour, callArgs);
				} catch (TargetInvocationException e) {
					ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				}
				break;
			}
		}
		if (!found) {
			Debug.LogError(string.Format("PhotonView with ID {0} has no method \"{1}\" marked with the [PunRPC] attribute that takes {2} argument(s)", viewID, methodName, parameters.Length));
		}
	}
}
