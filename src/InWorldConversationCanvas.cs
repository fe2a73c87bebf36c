/*
 * Plays a scripted Conversation as a sequence of ConversationEvents on a canvas: it spawns speaker
 * prefabs onto left and right stages, drives the canvas Animator with triggers, and moves two
 * speech bubbles over world objects each frame. Control runs in a loop. processConversationEvent
 * starts an animation or action. The public callback methods and textShown then either wait for
 * user input or start waitBeforeNextEvent, which advances eventIndex and processes the next event.
 * A conversation is started through showConvoWithPartiesAndActions or
 * fadeIntoConvoWithPartiesAndActions, which fill convo and its callbacks and then call initChat.
 * OnEnable begins playback and OnDisable runs the cleanup and postConvoAction. resetIntoNewConvo
 * lets a new conversation replace a running one without running the old cleanup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

public class InWorldConversationCanvas : MonoBehaviour {

	/// <summary>
	/// Set to whichever instance ran Awake last.
	/// </summary>
	public static InWorldConversationCanvas shared;
	
	/// <summary>
	/// Containers that spawned speaker prefabs are parented under; Awake finds them by fixed
	/// hierarchy paths.
	/// </summary>
	private Transform leftStage;
	private Transform rightStage;
	
	/// <summary>
	/// Instance and registry entry for the speaker on each stage. Spawning sets them; leave
	/// callbacks and endConvoNow destroy the instance and set both back to null.
	/// </summary>
	private GameObject leftSpeakerObj;
	private Speaker leftSpeaker;
	private GameObject rightSpeakerObj;
	private Speaker rightSpeaker;
	
	/// <summary>
	/// World objects the bubbles follow in Update; when one is null, that bubble is not moved.
	/// </summary>
	public  GameObject leftSpeakerWorldObj;
	public  GameObject rightSpeakerWorldObj;
	/// <summary>
	/// Projects the followed objects into the viewport; OnEnable falls back to Camera.main when
	/// this is null.
	/// </summary>
	public  Camera camToTrackBubble;
	
	private Animator anim;
	
	private bool entryBusy = false;
	/// <summary>
	/// True from when a line starts until textShown; while it is set, both skip and end input are
	/// ignored, and a repeated ready callback does not set the text again.
	/// </summary>
	private bool speakerBusy = false;
	
	public bool shouldHideSkipButton = false;
	public bool shouldStopTime       = false;
	/// <summary>
	/// True from OnEnable until the first textShown, so skip and end input do nothing during the
	/// opening wait and first line.
	/// </summary>
	private bool initialising        = false;
	
	public  Conversation convo;
	
	public Vector3 bubbleOffset = Vector3.zero;
	
	[HideInInspector]
	public UnityAction[] inChatActions;
	/// <summary>
	/// Run by OnDisable and then cleared; interruptToEnd drops it unless a new conversation is
	/// replacing this one.
	/// </summary>
	public  UnityAction  postConvoAction;
	
	private Text    leftText;
	private Text    leftTitle;
	private Text    rightText;
	private Text    rightTitle;

	private RectTransform leftBubble;
	private RectTransform rightBubble;

	
	/// <summary>
	/// Index into convo.events of the event last processed; OnEnable sets it to -1 so the first
	/// wait advances it to 0.
	/// </summary>
	private int 	  eventIndex   = 0;
	public  ConversationEvent currentEvent;
	/// <summary>
	/// endConvoFlag makes pending waits stop without advancing; skipConvoFlag makes a pending wait
	/// advance immediately.
	/// </summary>
	public  bool    endConvoFlag = false;
	public  bool    skipConvoFlag = false;
	/// <summary>
	/// True when the current event has finished and only skipButtonPressed may advance.
	/// </summary>
	public  bool    waitingForUser = false;
	
	
	private Button skipConvoButton;
	private Button fullScreenSkipConvoButton;
	
	private RectTransform canvasRect;
	
	private ChildCanvasEnabler parentEnabler;

	private CanvasGroup leftStageGroup;
	private RectTransform leftStageRect;
	
	private CanvasGroup rightStageGroup;
	private RectTransform rightStageRect;

	private CanvasGroup bubble1Group;
	private CanvasGroup bubble2Group;

	/// <summary>
	/// Set by initChat when a conversation is already up, so the disable caused by endConvoNow
	/// keeps convo and the callbacks and shows the canvas again instead of cleaning up.
	/// </summary>
	private bool resetIntoNewConvo = false;
	
	public static bool isShowing = false;

	/// <summary>
	/// Every Find path must exist; a missing child makes Find return null and the chained
	/// GetComponent call throw.
	/// </summary>
	void Awake(){

		shared = this;

		leftStage    = transform.Find("Speaker1_Wrapper/Speaker_1Container");
		rightStage   = transform.Find("Speaker2_Wrapper/Speaker_2Container");

		leftStageGroup   = leftStage.GetComponent<CanvasGroup>();
		leftStageRect    = leftStage.GetComponent<RectTransform>();
		rightStageGroup  = rightStage.GetComponent<CanvasGroup>();
		rightStageRect   = rightStage.GetComponent<RectTransform>();

		leftText    = transform.Find("Chat_BubblesContainer/Bubble1/BubbleWrapper/Bubble_Text")   .GetComponent<Text>();
		leftTitle   = transform.Find("Chat_BubblesContainer/Bubble1/BubbleWrapper/Bubble_CharName").GetComponent<Text>();
		leftBubble  = transform.Find("Chat_BubblesContainer/Bubble1").GetComponent<RectTransform>();
		bubble1Group  = leftBubble.GetComponent<CanvasGroup>();
		
		rightText   = transform.Find("Chat_BubblesContainer/Bubble2/BubbleWrapper/Bubble_Text")   .GetComponent<Text>();
		rightTitle  = transform.Find("Chat_BubblesContainer/Bubble2/BubbleWrapper/Bubble_CharName").GetComponent<Text>();
		rightBubble = transform.Find("Chat_BubblesContainer/Bubble2").GetComponent<RectTransform>();
		bubble2Group  = rightBubble.GetComponent<CanvasGroup>();
		
		skipConvoButton          = transform.Find("ButtonChat_Skip")          .GetComponent<Button>();
		fullScreenSkipConvoButton = transform.Find("ButtonChat_SkipFullScreen").GetComponent<Button>();
		
		anim = GetComponent<Animator>();
		
		// Blanks both bubble texts before anything is shown; it must run after leftText and
		// rightText are assigned.
		callback_speakerFinished();
		canvasRect = GetComponent<RectTransform>();
		
		// The parent must carry a ChildCanvasEnabler, because showing and hiding this canvas goes
		// through it.
		parentEnabler = transform.parent.GetComponent<ChildCanvasEnabler>();
	}
	
	void Update(){
		if (gameObject.activeInHierarchy){
			if (!shouldHideSkipButton){
				// Controller only: D-pad down acts as skip when no menu or map is open and the
				// skip button is interactable, and the skin-change input ends the conversation.
				if (GameControls.controls.GetInputState() == InputState.Controller){
					if (GameControls.controls.begunDPadDown() && !GameShortcuts.menuShown && !MapCameraController.controller.mapShown && skipConvoButton.interactable == true){
						skipButtonPressed();
					}
					if (GameControls.controls.begunSkinChange()){
						endButtonPressed();
					}
				}
			}
			if (leftSpeakerWorldObj){
				// Maps viewport coordinates (0 to 1) to an offset from the canvas centre; for
				// example, a 1920x1080 canvas with viewport (0.75, 0.5) gives (480, 0).
				Vector2 p = camToTrackBubble.WorldToViewportPoint(leftSpeakerWorldObj.transform.position + bubbleOffset);
				Vector2 pp = new Vector2(p.x*canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,p.y*canvasRect.sizeDelta.y - canvasRect.sizeDelta.y *0.5f);
				leftBubble.anchoredPosition = pp;
			}
			if (rightSpeakerWorldObj){
				Vector2 p = camToTrackBubble.WorldToViewportPoint(rightSpeakerWorldObj.transform.position + bubbleOffset);
				Vector2 pp = (new Vector2(p.x*canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,p.y*canvasRect.sizeDelta.y - canvasRect.sizeDelta.y *0.5f));
				rightBubble.anchoredPosition = pp;
			}
		}
	}
	
	void OnEnable(){
		// Playback starts only when a conversation was assigned before enabling. The 0.5 s wait
		// advances eventIndex from -1 to the first event.
		if (convo != null){
			eventIndex = -1;
			StartCoroutine(waitBeforeNextEvent(0.5f));
			initialising = true;
			if (camToTrackBubble == null){
				camToTrackBubble = Camera.main;
			}
			if (shouldHideSkipButton){
				skipConvoButton.gameObject.SetActive(false);
				fullScreenSkipConvoButton.gameObject.SetActive(false);
			}
			// Time is paused only in single player, but isShowing is set in both cases.
			if (shouldStopTime && ApplicationModel.gameType == GameType.singlePlayer){
				GamePauseController.controller.pauseForObserver(this);
				isShowing = true;
			}else{
				isShowing = true;
			}
			
			
		}
	}

	void OnDisable(){
		// setClosedState resets the visuals first. Without a pending reset, it undoes the pause,
		// runs postConvoAction and restores every per-conversation setting to its default. With a
		// reset pending, it asks the parent to show again so that OnEnable restarts with the new
		// convo.
		isShowing = false;
		setClosedState();
		if (!resetIntoNewConvo){
			if (shouldStopTime){
				if (ApplicationModel.gameType == GameType.singlePlayer && GamePauseController.controller != null){
					GamePauseController.controller.resumeForObserver(this);
				}
				shouldStopTime = false;
			}
			
			if (postConvoAction != null){
				// When the scene is quitting or a game mode is exiting, the action is not run and
				// stays assigned.
				if (!GameShortcuts.quittingScene && !PLManager.Get().GameSpecific.IsSafelyExitingAGameMode()){
					postConvoAction();
					postConvoAction = null;
				}
			}
			
			endConvoFlag = false;
			skipConvoFlag = false;
			camToTrackBubble = null;
			bubbleOffset = Vector3.zero;
			shouldHideSkipButton = false;
			skipConvoButton.gameObject.SetActive(true);
			fullScreenSkipConvoButton.gameObject.SetActive(true);
			leftSpeakerWorldObj = null;
			rightSpeakerWorldObj = null;
			inChatActions = null;
		}else{
			parentEnabler.setShouldShow(true);
		}
		// Cleared in both branches, so only one disable is treated as a reset.
		resetIntoNewConvo = false;
		
	}

	void OnDestroy(){
		isShowing = false;
	}

	/// <summary>
	/// When a conversation is showing or this object is active, it marks a reset and ends the
	/// current conversation at once; the disable that follows shows the canvas again for the new
	/// one. Otherwise it only asks the parent to show. Calls made while a reset is pending are
	/// ignored.
	/// </summary>
	public void initChat(){
		if (!resetIntoNewConvo){
			if (isShowing){
				resetIntoNewConvo = true;
				interruptToEnd();
			}else{
				if (this.gameObject.activeInHierarchy){
					resetIntoNewConvo = true;
					interruptToEnd();
				}else{
					parentEnabler.setShouldShow(true);
				}
			}
		}
	}





	
	/// <summary>
	/// Entry, speak and leave events set an Animator trigger and wait for a callback to continue.
	/// Invisible entries call callback_EntryExit directly, so they advance without animation.
	/// CallUnityEvent and SetMood events either wait for input or schedule the next event
	/// themselves.
	/// </summary>
	private void processConversationEvent(ConversationEvent cEvent){
		currentEvent = cEvent;
		// Skip is re-enabled for each new event.
		if (skipConvoButton.interactable == false){
			skipConvoButton.interactable = true;
		}
		switch(cEvent.eventType){
			case ConversationEventType.TwoSpeakersEnterInvisible:
				spawnCharacterIdInTransformWithMood(cEvent.leftSpeakerId  ,StagePosition.left ,cEvent.leftSpeakerMood );
				spawnCharacterIdInTransformWithMood(cEvent.rightSpeakerId ,StagePosition.right,cEvent.rightSpeakerMood);
				entryBusy = true;
				callback_EntryExit();
			break;
			case ConversationEventType.TwoSpeakersEnter:
				spawnCharacterIdInTransformWithMood(cEvent.leftSpeakerId  ,StagePosition.left ,cEvent.leftSpeakerMood );
				spawnCharacterIdInTransformWithMood(cEvent.rightSpeakerId ,StagePosition.right,cEvent.rightSpeakerMood);
				anim.SetTrigger("bothSpeakersEnter");
				entryBusy = true;
			break;
			case ConversationEventType.SpeakerOneEntersInvisible:
				spawnCharacterIdInTransformWithMood(cEvent.leftSpeakerId  ,StagePosition.left ,cEvent.leftSpeakerMood );
				entryBusy = true;
				callback_EntryExit();
			break;
			case ConversationEventType.SpeakerOneEnters:
				spawnCharacterIdInTransformWithMood(cEvent.leftSpeakerId  ,StagePosition.left ,cEvent.leftSpeakerMood );
				entryBusy = true;
				anim.SetTrigger("speakerOneEnters");
			break;
			
			case ConversationEventType.SpeakerTwoEntersInvisible:
				spawnCharacterIdInTransformWithMood(cEvent.rightSpeakerId ,StagePosition.right ,cEvent.rightSpeakerMood );
				entryBusy = true;
				callback_EntryExit();
			break;
			case ConversationEventType.SpeakerTwoEnters:
				spawnCharacterIdInTransformWithMood(cEvent.rightSpeakerId ,StagePosition.right,cEvent.rightSpeakerMood);
				entryBusy = true;
				anim.SetTrigger("speakerTwoEnters");
			break;
			
			case ConversationEventType.SpeakerOneSpeaks:
				setSpeakerObjectMood(leftSpeakerObj ,cEvent.leftSpeakerMood);
				anim.SetTrigger("speakerOneSpeaks");
			break;
			
			case ConversationEventType.SpeakerTwoSpeaks:
				setSpeakerObjectMood(rightSpeakerObj ,cEvent.rightSpeakerMood);
				anim.SetTrigger("speakerTwoSpeaks");
			break;
			
			case ConversationEventType.SpeakerOneLeaves:
				setSpeakerObjectMood(leftSpeakerObj ,cEvent.leftSpeakerMood);
				anim.SetTrigger("speakerOneLeaves");
			break;
			
			case ConversationEventType.SpeakerTwoLeaves:
				setSpeakerObjectMood(rightSpeakerObj ,cEvent.rightSpeakerMood);
				anim.SetTrigger("speakerTwoLeaves");
			break;
			
			case ConversationEventType.TwoSpeakersLeave:
				setSpeakerObjectMood(leftSpeakerObj  ,cEvent.leftSpeakerMood);
				setSpeakerObjectMood(rightSpeakerObj ,cEvent.rightSpeakerMood);
				anim.SetTrigger("bothSpeakersLeave");
			break;
			
			case ConversationEventType.EndConversation:
				anim.SetTrigger("end");
			break;
			
			case ConversationEventType.CallUnityEvent:
				if (inChatActions != null){
					// unityEventId must be below inChatActions.Length for the action to run and
					// for the conversation to advance from here.
					if (inChatActions.Length > cEvent.unityEventId){
						UnityAction aa = inChatActions[cEvent.unityEventId];
						aa();
						if (cEvent.shouldWaitForInput){
							waitingForUser = true;
						}else{
							StartCoroutine(waitBeforeNextEvent(cEvent.postDelay));
							waitingForUser = false;
						}
					}
				}
			break;
			
			case ConversationEventType.SpeakerOneSetMood:
				setSpeakerObjectMood(leftSpeakerObj ,cEvent.leftSpeakerMood);
				if (cEvent.shouldWaitForInput){
					waitingForUser = true;
				}else{
					StartCoroutine(waitBeforeNextEvent(cEvent.postDelay));
					waitingForUser = false;
				}
			break;
			
			case ConversationEventType.SpeakerTwoSetMood:
				setSpeakerObjectMood(rightSpeakerObj ,cEvent.rightSpeakerMood);
				if (cEvent.shouldWaitForInput){
					waitingForUser = true;
				}else{
					StartCoroutine(waitBeforeNextEvent(cEvent.postDelay));
					waitingForUser = false;
				}
			break;
		}
	}
	
	/// <summary>
	/// Measures realtimeSinceStartup, which Time.timeScale does not affect, so the wait still
	/// elapses while the game is paused. skipConvoFlag cuts the wait short and advances at once;
	/// endConvoFlag abandons it without advancing. With timeToWait 0 the loop never runs, so the
	/// next event is processed inside the StartCoroutine call. Past the last event, nothing further
	/// happens.
	/// </summary>
	private IEnumerator waitBeforeNextEvent(float timeToWait){
		float lastTime = Time.realtimeSinceStartup;
		float timer = 0;
		float time = timeToWait;
		while (timer < time){
			if (skipConvoFlag){
				skipConvoFlag = false;
				eventIndex++;
				if (convo.events.Length > eventIndex){
					processConversationEvent(convo.events[eventIndex]);
				}
				yield break;
			}
			if (endConvoFlag){
				yield break;
			}
			timer += (Time.realtimeSinceStartup - lastTime);
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		}
		eventIndex++;
		if (convo.events.Length > eventIndex){
			processConversationEvent(convo.events[eventIndex]);
		}
	}
	
	/// <summary>
	/// An unknown speakerId spawns nothing and leaves the stage fields unchanged. The instance is
	/// created at the origin and then reparented with its local transform kept, with its scale
	/// reset to 1.
	/// </summary>
	private void spawnCharacterIdInTransformWithMood(int speakerId, StagePosition pos, SpeakerMood mood){
		Speaker sToSpawn = SpeakerRegistry.registry.findSpeakerWithId(speakerId);
		if (sToSpawn != null){
			GameObject instObj = Instantiate(sToSpawn.speakerPrefab, Vector3.zero, Quaternion.identity) as GameObject; 
			switch(pos){
				case StagePosition.left:
					leftSpeakerObj = instObj;
					leftSpeaker = sToSpawn;
					instObj.transform.SetParent(leftStage, false);
					instObj.transform.localScale = new Vector3(1,1,1);
				break;
				
				case StagePosition.right:
					rightSpeakerObj = instObj;
					rightSpeaker = sToSpawn;
					instObj.transform.SetParent(rightStage, false);
					instObj.transform.localScale = new Vector3(1,1,1);
				break;
			}
			setSpeakerObjectMood(instObj ,mood);
		}
	}
	
	/// <summary>
	/// Clears entryBusy for entry events and destroys the leaving speaker for single-speaker
	/// leaves. Whenever currentEvent is set, it then schedules the next event after postDelay.
	/// </summary>
	public void callback_EntryExit(){
		if (currentEvent != null){
			if (currentEvent.eventType == ConversationEventType.TwoSpeakersEnter){
				entryBusy = false;
			}else if (currentEvent.eventType == ConversationEventType.SpeakerOneEnters){
				entryBusy = false;
			}else if (currentEvent.eventType == ConversationEventType.TwoSpeakersEnterInvisible){
				entryBusy = false;
			}else if (currentEvent.eventType == ConversationEventType.SpeakerTwoEntersInvisible){
				entryBusy = false;
			}else if (currentEvent.eventType == ConversationEventType.SpeakerOneEntersInvisible){
				entryBusy = false;
			}else if (currentEvent.eventType == ConversationEventType.SpeakerOneLeaves){
				Destroy(leftSpeakerObj);
				leftSpeaker    = null;
				leftSpeakerObj = null;
			}else if (currentEvent.eventType == ConversationEventType.SpeakerTwoLeaves){
				Destroy(rightSpeakerObj);
				rightSpeaker    = null;
				rightSpeakerObj = null;
			}
			StartCoroutine(waitBeforeNextEvent(currentEvent.postDelay));
		}
	}
	
	/// <summary>
	/// speakerBusy keeps a repeated ready callback from restarting the same line. The text is
	/// looked up by sectionId and the left text id.
	/// </summary>
	public void callback_speakerOneReady(){
		if (currentEvent != null){
			if (currentEvent.eventType == ConversationEventType.SpeakerOneSpeaks && !speakerBusy){
				speakerBusy = true;
				string localisedSpeakerText = LocalizableStrings.shared.getConvoStringFromSectionAndId(currentEvent.sectionId, currentEvent.leftTextId);
				SetText(localisedSpeakerText ,StagePosition.left);
			}
		}
	}
	/// <summary>
	/// Mirror of callback_speakerOneReady for the right speaker and rightTextId.
	/// </summary>
	public void callback_speakerTwoReady(){
		if (currentEvent != null){
			if (currentEvent.eventType == ConversationEventType.SpeakerTwoSpeaks && !speakerBusy){
				speakerBusy = true;
				string localisedSpeakerText = LocalizableStrings.shared.getConvoStringFromSectionAndId(currentEvent.sectionId, currentEvent.rightTextId);
				SetText(localisedSpeakerText ,StagePosition.right);
			}
		}
	}
	
	public void callback_speakerFinished(){
		leftText.text = string.Empty;
		rightText.text = string.Empty;
	}

	/// <summary>
	/// Tears down only on an EndConversation event or after an end request.
	/// </summary>
	public void callback_endConvo(){
		if (currentEvent != null){
			if (currentEvent.eventType == ConversationEventType.EndConversation || endConvoFlag){
				endConvoNow();
			}
		}
	}
	
	/// <summary>
	/// For leave events, destroys the departing speakers and schedules the next event after
	/// postDelay.
	/// </summary>
	public void callback_idle(){
		if (currentEvent != null){
			if (currentEvent.eventType == ConversationEventType.TwoSpeakersLeave){
				Destroy(leftSpeakerObj);
				Destroy(rightSpeakerObj);
				
				leftSpeakerObj  = null;
				rightSpeakerObj = null;
				leftSpeaker     = null;
				rightSpeaker    = null;
				StartCoroutine(waitBeforeNextEvent(currentEvent.postDelay));
			}else if (currentEvent.eventType == ConversationEventType.SpeakerOneLeaves){
				Destroy(leftSpeakerObj);
				leftSpeakerObj  = null;
				leftSpeaker     = null;
				StartCoroutine(waitBeforeNextEvent(currentEvent.postDelay));
			}else if (currentEvent.eventType == ConversationEventType.SpeakerTwoLeaves){
				Destroy(rightSpeakerObj);
				rightSpeakerObj = null;
				rightSpeaker    = null;
				StartCoroutine(waitBeforeNextEvent(currentEvent.postDelay));
			}
		}
	}
	
	/// <summary>
	/// Acts only while waiting for input on a speak or set-mood event and after the line has
	/// finished; the zero-length wait then advances in the same call.
	/// </summary>
	public void skipButtonPressed(){
		if (!endConvoFlag && waitingForUser && currentEvent != null){
			switch(currentEvent.eventType){
				case ConversationEventType.SpeakerOneSpeaks:
					if (!speakerBusy && !initialising){
						waitingForUser = false;
						StartCoroutine(waitBeforeNextEvent(0));
					}
				break;
				
				case ConversationEventType.SpeakerTwoSpeaks:
					if (!speakerBusy && !initialising){
						waitingForUser = false;
						StartCoroutine(waitBeforeNextEvent(0));
					}
				break;
				
				case ConversationEventType.SpeakerOneSetMood:
					if (!speakerBusy && !initialising){
						waitingForUser = false;
						StartCoroutine(waitBeforeNextEvent(0));
					}
				break;
				
				case ConversationEventType.SpeakerTwoSetMood:
					if (!speakerBusy && !initialising){
						waitingForUser = false;
						StartCoroutine(waitBeforeNextEvent(0));
					}
				break;
			}
		}
	}
	
	/// <summary>
	/// Marks the line as finished. The conversation then waits for input or advances after
	/// postDelay, as the event specifies.
	/// </summary>
	public void textShown(){
		speakerBusy = false;
		initialising = false;
		if (currentEvent != null){
			if (currentEvent.shouldWaitForInput){
				waitingForUser = true;
			}else{ 
				waitingForUser = false;
				StartCoroutine(waitBeforeNextEvent(currentEvent.postDelay));
			}
		}
	}
	
	/// <summary>
	/// Sets endConvoFlag so that pending waits stop; the "end" animation then leads to
	/// callback_endConvo, which tears the conversation down.
	/// </summary>
	public void endButtonPressed(){
		if (!endConvoFlag && !speakerBusy && !initialising){
			anim.SetTrigger("end");
			endConvoFlag = true;
		}
	}
	
	/// <summary>
	/// speakerObject must be non-null, and its prefab must have an Animator at Head/HeadWrapper.
	/// The mood's integer enum value is written to the "Emotions" float; for example, value 2
	/// becomes 2f.
	/// </summary>
	private void setSpeakerObjectMood(GameObject speakerObject, SpeakerMood mood){
		Animator speakerHead = speakerObject.transform.Find("Head/HeadWrapper").GetComponent<Animator>();
		float moodNumber = (int)mood;
		speakerHead.SetFloat("Emotions", moodNumber);
	}
	
	/// <summary>
	/// Ends immediately without the end animation. postConvoAction is kept only when a new
	/// conversation is replacing this one.
	/// </summary>
	public void interruptToEnd(){
		endConvoFlag = true;
		if (!resetIntoNewConvo){
			postConvoAction = null;
		}
		setClosedState();
		endConvoNow();
	}
	
	/// <summary>
	/// Destroys both speakers and clears the playback state. convo survives only when resetting, so
	/// OnEnable can replay it. Hiding through the parent leads to OnDisable.
	/// </summary>
	public void endConvoNow(){
		endConvoFlag = false;
		if (leftSpeakerObj != null){
			Destroy(leftSpeakerObj);
			leftSpeaker    = null;
			leftSpeakerObj = null;
		}
		if (rightSpeakerObj != null){
			Destroy(rightSpeakerObj);
			rightSpeaker    = null;
			rightSpeakerObj = null;
		}
		skipConvoFlag  = false;
		speakerBusy    = false;
		currentEvent   = null;
		if (!resetIntoNewConvo){
			convo          = null;
		}
		
		parentEnabler.setShouldShow(false);
	}
	
	/// <summary>
	/// The speaker on the chosen side must be set, because its display name becomes the bubble
	/// title.
	/// </summary>
	public void SetText(string text , StagePosition pos) {
		if (pos == StagePosition.left){
			leftTitle.text = leftSpeaker.getLocalisedDisplayName();
			leftText.text = text;
		}else if(pos == StagePosition.right){
			rightTitle.text = rightSpeaker.getLocalisedDisplayName();
			rightText.text = text;
		}
	}

	public void showConvoWithPartiesAndActions(Conversation convoToUse , GameObject leftObj , GameObject rightObj , UnityAction[] inConvoActions , UnityAction actionForAfterPost , Vector3 bubbleOffsetToSet , bool shouldHideSkipButtonState){
		convo                    = convoToUse;
		leftSpeakerWorldObj      = leftObj;
		rightSpeakerWorldObj     = rightObj;
		inChatActions            = inConvoActions;
		bubbleOffset             = bubbleOffsetToSet;
		shouldHideSkipButton     = shouldHideSkipButtonState;
		// Wraps the caller's action in a null check, so postConvoAction is never null after this
		// call.
		postConvoAction          = () => {
			if (actionForAfterPost != null)
				actionForAfterPost();
		};
		
		initChat();
	}
	
	/// <summary>
	/// Fades to black, runs firstScreenBlack, fades back, runs firstScreenReveal and only then
	/// calls initChat. With shouldFadeAgain, the end action does a second fade after
	/// actionForAfterPost.
	/// </summary>
	public void fadeIntoConvoWithPartiesAndActions(Conversation convoToUse , GameObject leftObj , GameObject rightObj, UnityAction firstScreenBlack, UnityAction firstScreenReveal , UnityAction[] inConvoActions , UnityAction actionForAfterPost, bool shouldFadeAgain, UnityAction secondScreenBlack, UnityAction secondScreenReveal , Vector3 bubbleOffsetToSet , bool shouldHideSkipButtonState){
		convo                    = convoToUse;
		leftSpeakerWorldObj      = leftObj;
		rightSpeakerWorldObj     = rightObj;
		inChatActions            = inConvoActions;
		bubbleOffset             = bubbleOffsetToSet;
		shouldHideSkipButton     = shouldHideSkipButtonState;
		postConvoAction          = () => {
			if (actionForAfterPost != null)
				actionForAfterPost();
			
			if (shouldFadeAgain){
				ScreenBlock.shared.fadeIn(() => {
					if (secondScreenBlack != null)
						secondScreenBlack();
					
					ScreenBlock.shared.fadeOut(() => {
						if (secondScreenReveal != null)
							secondScreenReveal();			
					});
				});
			}
		};
		
		ScreenBlock.shared.fadeIn(() => {
			if (firstScreenBlack != null)
				firstScreenBlack();			
			
			ScreenBlock.shared.fadeOut(() => {
				if (firstScreenReveal != null)
					firstScreenReveal();
				
				initChat();
			});
		});
	}
	
	/// <summary>
	/// Hides both bubbles at half scale and moves both stages to fixed x positions while keeping
	/// their y, which is the state the canvas opens from.
	/// </summary>
	public void setClosedState(){
		bubble1Group.alpha = 0;
		bubble1Group.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		bubble2Group.alpha = 0;
		bubble2Group.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		leftStageGroup.alpha = 0;
		leftStageRect.anchoredPosition = new Vector2(-533,leftStageRect.anchoredPosition.y);
		rightStageGroup.alpha = 0;
		rightStageRect.anchoredPosition = new Vector2(532,rightStageRect.anchoredPosition.y);
	}
}
