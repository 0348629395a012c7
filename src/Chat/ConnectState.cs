/*
 * The chat connection moves through three stages, from Disconnected to Connected.
 */
using UnityEngine;

namespace Chat
{
	public enum ConnectState
	{
		Disconnected,
		Connecting,
		Connected
	}
}
