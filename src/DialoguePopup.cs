/*
 * Keeps a speech bubble UI element positioned over a moving world object. Awake caches the
 * animator, the title and body Text children and this object's own RectTransform. Update then
 * projects the followed transform's position plus bubbleOffset through camToTrackBubble and places
 * the bubble in canvasRect's space. Callers must set camToTrackBubble and canvasRect before
 * setting transformToFollow, because Update uses both whenever a target is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialoguePopup : MonoBehaviour {

    [HideInInspector]
    public Transform        transformToFollow = null;
    [HideInInspector]
    public Animator         anim = null;
    [HideInInspector]
    public Camera           camToTrackBubble = null;
    [HideInInspector]
    public Vector3          bubbleOffset = Vector3.zero;
    [HideInInspector]
    public Text             dialogTitle = null;
    [HideInInspector]
    public Text             dialogText = null;
    [HideInInspector]
    public RectTransform    canvasRect = null;
	[HideInInspector]
	public RectTransform thisRect = null;
	
    

	void Awake ()
    {
        anim          = GetComponent<Animator>();
        dialogTitle   = transform.FindChild("BubbleWrapper/Bubble_CharName").GetComponent<Text>();
        dialogText    = transform.FindChild("BubbleWrapper/Bubble_Text").GetComponent<Text>();
		thisRect	  = GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update () 
    {
	    if (transformToFollow != null)
        {
            Vector2 w2VPPos;

            // The result goes into a Vector2, so the viewport depth is dropped and only x and y in
            // the 0..1 range are kept.
            w2VPPos                       = camToTrackBubble.WorldToViewportPoint(this.transformToFollow.position + this.bubbleOffset);
            
            // Maps viewport 0..1 to an offset from the canvas centre. For example, with a canvas
            // 1920 wide and x = 0.75, the offset is 1440 - 960 = 480.
            Vector2 viewPos               = new Vector2(((w2VPPos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)), ((w2VPPos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));
            thisRect.anchoredPosition = viewPos;
        }
	}
}
