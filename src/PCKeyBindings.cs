using UnityEngine;

[System.Serializable]
public class PCKeyBindings
{
	/// <summary>
	/// The array is indexed by (int)VELVELOR_KeyAction, so its order must match the enum's values. An
	/// action past the last entry throws.
	/// </summary>
	public KeyCode[] aKeyBindings = new KeyCode[]
	{ 
		KeyCode.A, 
		KeyCode.D, 
		KeyCode.W, 
		KeyCode.S, 
		KeyCode.Space, 
		KeyCode.C, 
		KeyCode.E, 
		KeyCode.Q, 
		KeyCode.LeftControl, 
		KeyCode.LeftShift, 
		KeyCode.F, 
		KeyCode.Tab, 
		KeyCode.CapsLock,
		KeyCode.M,
		KeyCode.Z,
		KeyCode.X,
	};

	public KeyCode getKeyCodeForAction( VELVELOR_KeyAction keyAction) {  
		return aKeyBindings[(int) keyAction];
	}

	public void setKeyCodeForAction(KeyCode codeToSet, VELVELOR_KeyAction actionToAssignTo) {  
		aKeyBindings[(int) actionToAssignTo] = codeToSet;
	}
}
