using UnityEngine;

/// <summary>The on-screen "interact" prompt, shown while the player stands where a press does something.</summary>
public class InteractPromptController : MonoBehaviour
{
	public static InteractPromptController controller;

	public GameObject prompt;

	void Awake()
	{
		controller = this;
	}

	public void setInteractPromptVisible(bool visible)
	{
		if (prompt != null) {
			prompt.SetActive(visible);
		}
	}
}
