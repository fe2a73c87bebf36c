using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// On the root of a networked enforcer (guards, police): isLocal is true where this machine runs the
/// enforcer's thinking (the server, or the one holding authority), as NemesisSync does for nemeses.
/// </summary>
public class AgentEnforcerSync : NetworkBehaviour {

	public bool isLocalBool;

	void Awake() {
		checkLocalStatus();
	}

	void Start() {
		checkLocalStatus();
	}

	public void checkLocalStatus() {
		isLocalBool = (isLocalPlayer || isServer || hasAuthority);
	}

	public bool isLocal() { return isLocalBool; }
}
