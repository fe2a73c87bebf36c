/*
 * Plays a scripted conversation as an animated chat panel with one speaker portrait and a speech
 * bubble. Events in convo.events are processed one at a time: processConversationEvent fires
 * animator triggers, and either animation callbacks or coroutines from waitBeforeNextEvent advance
 * eventIndex to the next event. Timed steps are tracked in delayRoutine, and a separate 10-second
 * fallback keeps a wait for input from stalling the chat. Starting a chat while another is active
 * sets resetIntoNewConvo and tears the current one down. OnDisable, seeing that flag, asks the
 * parent enabler to show the canvas again so OnEnable can start the new conversation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WireChatCanvas : MonoBehaviour
{
    public static WireChatCanvas shared;

    Animator anim;
    Transform stage;
    GameObject speakerObj;
    Speaker speaker;

    AudioSource chatStart;
    AudioSource nextSound;
    AudioSource skipSound;
    UnityEngine.UI.Text bubbleText;
    UnityEngine.UI.Text bubbleTitle;

    ChildCanvasEnabler parentEnabler;

    /// <summary>
    /// Set by callers before initChat; OnEnable only starts playback when it is non-null.
    /// </summary>
    [HideInInspector]
    public Conversation convo;
    /// <summary>
    /// Indexed by an event's unityEventId for CallUnityEvent events; cleared on a normal disable.
    /// </summary>
    [HideInInspector]
    public UnityAction[] inChatActions;

    CanvasGroup chatMaskGroup;
    RectTransform chatMaskTrans;
    CanvasGroup bubble1Group;
    RectTransform bubble1Trans;

    /// <summary>
    /// Index of the last processed event: -1 before the first, incremented just before each event
    /// runs.
    /// </summary>
    int eventIndex;

    public ConversationEvent currentEvent;

    /// <summary>
    /// Set by the end and interrupt paths. It stops a running waitBeforeNextEvent and lets
    /// callback_endConvo close even when the current event isn't EndConversation.
    /// </summary>
    public bool endConvoFlag;
    public bool skipConvoFlag;
    public bool waitingForUser;

    UnityEngine.UI.Button nextBubbleButton;
    UnityEngine.UI.Button skipConvoButton;

    /// <summary>
    /// Set when SpeakerOneEnters arrives while a portrait already exists; callBack_wireUpdate then
    /// picks the speaker-change animation instead of the intro.
    /// </summary>
    bool mustReplaceCharacter;
    bool characterReplaced;

    /// <summary>
    /// True while one conversation is being torn down to start another. It keeps convo and
    /// postConvoAction alive, and OnDisable uses it to re-show the canvas.
    /// </summary>
    bool resetIntoNewConvo;

    //Fallback routine to make sure we dont lock up if there's no input
    IEnumerator delayRoutine;
    IEnumerator fallbackDelayRoutine;

    /// <summary>
    /// Static, so it reflects whichever instance was last enabled, disabled or destroyed.
    /// </summary>
    public static bool isShowing;

    void Awake()
    {
        shared = this;
        // The sound sources are optional; every play call checks for null.
        var soundEffectsObj = GameObject.Find("Pivot/MenuSoundEffects/WireChatSounds");
        if (soundEffectsObj != null)
        {
            chatStart = soundEffectsObj.transform.FindChild("StartSource").GetComponent<AudioSource>();
            nextSound = soundEffectsObj.transform.FindChild("nextClick").GetComponent<AudioSource>();
            skipSound = soundEffectsObj.transform.FindChild("skipClick").GetComponent<AudioSource>();
        }

        chatMaskGroup = transform.FindChild("WireChatMask").GetComponent<CanvasGroup>();
        bubble1Group = transform.FindChild("WireChatMask/Bubble1").GetComponent<CanvasGroup>();
        chatMaskTrans = chatMaskGroup.GetComponent<RectTransform>();
        bubble1Trans = bubble1Group.GetComponent<RectTransform>();
        stage = transform.FindChild("WireChatMask/SpeakerOne");
        bubbleText = transform.Find("WireChatMask/Bubble1/BubbleWrapper/Bubble_Text").GetComponent<UnityEngine.UI.Text>();
        bubbleTitle = transform.Find("WireChatMask/Bubble1/BubbleWrapper/Bubble_CharName").GetComponent<UnityEngine.UI.Text>();
        skipConvoButton = transform.FindChild("WireChatMask/ButtonChat_Close").GetComponent<UnityEngine.UI.Button>();
        nextBubbleButton = transform.FindChild("WireChatMask/ButtonChat_Next").GetComponent<Button>();

        anim = GetComponent<Animator>();

        parentEnabler = transform.parent.GetComponent<ChildCanvasEnabler>();
    }

    /// <summary>
    /// With a controller, D-pad down acts as the next button, except while the game menu or map is
    /// open or the button isn't interactable.
    /// </summary>
    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            if (GameControls.controls.GetInputState() == InputState.Controller)
            {
                if (GameControls.controls.begunDPadDown() && (!GameShortcuts.menuShown && !MapCameraController.controller.mapShown) && nextBubbleButton.interactable)
                {
                    nextButtonPressed();
                }
            }
        }
    }

    /// <summary>
    /// eventIndex starts at -1 so the first increment in waitBeforeNextEvent picks event 0 after
    /// half a second.
    /// </summary>
    void OnEnable()
    {
        if (convo != null)
        {
            eventIndex = -1;
            //Start after a delay
            setNextEventDelayRoutine(waitBeforeNextEvent(0.5f));
            isShowing = true;
        }
    }

    /// <summary>
    /// If the canvas is showing or active in the hierarchy, it flags a reset and interrupts the
    /// current chat. Otherwise it asks the parent enabler to show the canvas, which is what
    /// triggers OnEnable. Calls made while a reset is already pending are ignored.
    /// </summary>
    public void initChat()
    {
        if (!resetIntoNewConvo)
        {
            if (isShowing)
            {
                resetIntoNewConvo = true;
                interruptToEnd();
            }
            else if(gameObject.activeInHierarchy)
            {
                resetIntoNewConvo = true;
                interruptToEnd();
            }
            else
            {
                parentEnabler.setShouldShow(true);
            }
        }
    }

    public void playOpeningSound()
    {
        if (chatStart != null)
        {
            chatStart.Play();
        }
    }

    /// <summary>
    /// After a normal close, runs postConvoAction once, unless the scene is quitting or the game
    /// mode is being exited, and drops the in-chat actions. During a reset it keeps them, clears
    /// the flag and asks for the canvas to be shown again.
    /// </summary>
    void OnDisable()
    {
        isShowing = false;
        if (fallbackDelayRoutine != null)
        {
            StopCoroutine(fallbackDelayRoutine);
        }
        if (!resetIntoNewConvo)
        {
                    if (postConvoAction != null && !GameShortcuts.quittingScene && !PLManager.Get().GameSpecific.IsSafelyExitingAGameMode()) {

                        postConvoAction();
                        postConvoAction = null;
                    }
                    inChatActions = null;
                }
        else
        {
            resetIntoNewConvo = false;
            parentEnabler.setShouldShow(true);
        }
    }

    void OnDestroy()
    {
        isShowing = false;
    }

    /// <summary>
    /// Most event types don't advance by themselves. SpeakerOneEnters and SpeakerOneSpeaks rely on
    /// animation callbacks, while CallUnityEvent and SpeakerOneSetMood either wait for input or
    /// schedule the next step after postDelay. Re-enabling the skip button here covers every event
    /// type.
    /// </summary>
    void processConversationEvent(ConversationEvent cEvent)
    {
        currentEvent = cEvent;

        if (!skipConvoButton.interactable)
        {
            skipConvoButton.interactable = true;
        }

        UnityAction cEventAction;

        switch (cEvent.eventType)
        {
            case ConversationEventType.EndConversation: //End
                anim.SetTrigger("wireClose");
                break;
            case ConversationEventType.TwoSpeakersEnterInvisible: //TwoSpeakersInvisible
                break;
            case ConversationEventType.SpeakerOneEntersInvisible: //SpeakerInvisible
                break;
            case ConversationEventType.SpeakerTwoEntersInvisible: //SpeakerTwoInvisible
                break;
            case ConversationEventType.SpeakerOneEnters: //SpeakerEnters
                if (speakerObj == null)
                {
                    //There is no character so just make one
                    spawnCharacterIdInTransformWithMood(cEvent.leftSpeakerId, cEvent.leftSpeakerMood);
                }
                else
                {
                    //This character is going to get replaced by an animation 
                    mustReplaceCharacter = true;
                }
                //start the anim
                anim.SetTrigger("wireUpdate");
                break;

            case ConversationEventType.SpeakerOneSpeaks: //SpeakerSpeaks
                    setSpeakerObjectMood(speakerObj, cEvent.leftSpeakerMood);
                    if (mustReplaceCharacter)
                    {
                        //This will trigger the character replacement animation state and replace the character as soon as it wants to
                        mustReplaceCharacter = false;
                        anim.SetTrigger("wireNext");
                    }
                    else
                    {
                        //Just need to update the mood
                        anim.SetTrigger("wireUpdate");
                    }
                break;
            case ConversationEventType.CallUnityEvent: //CallUnityEvent
                // A CallUnityEvent with no actions, or with an id outside inChatActions, is
                // skipped, and no next step is scheduled from here.
                if ((inChatActions != null) && (inChatActions.Length > cEvent.unityEventId))
                {
                    //call action delegate with specific id
                    cEventAction = inChatActions[cEvent.unityEventId];
                    cEventAction();
                    if (cEvent.shouldWaitForInput)
                    {
                        waitingForUser = true;
                    }
                    else
                    {
                        waitingForUser = false;
                        setNextEventDelayRoutine(waitBeforeNextEvent(cEvent.postDelay));
                    }
                }
                break;
            case ConversationEventType.SpeakerOneSetMood: //SpeakerSetMood
                //Update mood
                setSpeakerObjectMood(speakerObj, cEvent.leftSpeakerMood);
                if (cEvent.shouldWaitForInput)
                {
                    waitingForUser = true;
                }
                else
                {
                    waitingForUser = false;
                    setNextEventDelayRoutine(waitBeforeNextEvent(cEvent.postDelay));
                }
                break;
            default:
                Debug.Log("Unexpected item in WireChatConvo:" + cEvent.eventType);
                break;
        }
    }

    /// <summary>
    /// Keeps at most one delay coroutine: the previous one is stopped before the new one starts, so
    /// two timers can't both advance eventIndex. A null argument only stops the current one.
    /// </summary>
    public void setNextEventDelayRoutine(IEnumerator newWaitRoutine)
    {
        if (delayRoutine != null)
        {
            StopCoroutine(delayRoutine);
        }
        if (newWaitRoutine != null)
        {
            delayRoutine = newWaitRoutine;
            StartCoroutine(delayRoutine);
        }
    }

    /// <summary>
    /// Counts real time, so changes to timeScale don't affect it. The count is frozen while the
    /// game is paused, unless the only pause observer is a showing NuBaba agent canvas. Once the
    /// wait is over it increments eventIndex and processes that event if one remains; endConvoFlag
    /// aborts the wait without advancing. For example, with a 0.5 s wait after OnEnable, the
    /// per-frame realtime deltas add up past 0.5 and then event 0 runs.
    /// </summary>
    IEnumerator waitBeforeNextEvent(float timeToWait)
    {
        float lastTime = Time.realtimeSinceStartup;
        float timer = 0f;
        float time = timeToWait;
        while (timer < time)
        {
            //Pause the fallback timer
            while (GamePauseController.paused && (!NuBabaAgentCanvas.isShowing || GamePauseController.controller.pauseObservers.Count != 1))
            {
                // Resetting lastTime on every paused frame means paused time is never added to the
                // timer.
                lastTime = Time.realtimeSinceStartup;
                yield return null;
            }

            if (skipConvoFlag)
            {
                skipConvoFlag = false;
                eventIndex++;
                if (convo.events.Length > eventIndex)
                {
                    processConversationEvent(convo.events[eventIndex]);
                }
                yield return true;
            }
            if (endConvoFlag)
            {
                yield break;
            }
            timer += Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            yield return null;
        }

        eventIndex++;
        //Do next event
        if (convo.events.Length > eventIndex)
        {
            processConversationEvent(convo.events[eventIndex]);
        }
    }

    /// <summary>
    /// If the registry lookup returns null, speaker is cleared and no portrait is spawned.
    /// </summary>
    void spawnCharacterIdInTransformWithMood(int speakerId, SpeakerMood mood)
    {
        speaker = SpeakerRegistry.registry.findSpeakerWithId(speakerId);
        if (speaker != null)
        {
            //instantiate and parent
            speakerObj = Instantiate(speaker.speakerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // Passing false keeps the prefab's local layout relative to the stage instead of
            // preserving its world position.
            speakerObj.transform.SetParent(stage, false);
            speakerObj.transform.localScale = new Vector3(1, 1, 1);
            setSpeakerObjectMood(speakerObj, mood);
        }
    }

    /// <summary>
    /// Animation callback: moves on immediately, but only when the current event is
    /// SpeakerOneEnters.
    /// </summary>
    public void introComplete()
    {
        if (currentEvent != null)
        {
            if (currentEvent.eventType == ConversationEventType.SpeakerOneEnters)
            {
                setNextEventDelayRoutine(waitBeforeNextEvent(0.0f));
            }
        }
    }

    /// <summary>
    /// Animation callback for wireUpdate. For SpeakerOneEnters it chooses between the
    /// speaker-change animation and the intro animation. For SpeakerOneSpeaks it fills the bubble
    /// with the localized line from the event's section and text ids, then pops the bubble.
    /// </summary>
    public void callBack_wireUpdate()
    {
        if (currentEvent != null)
        {
            if (currentEvent.eventType == ConversationEventType.SpeakerOneEnters)
            {
                //Time for the character change
                if (mustReplaceCharacter)
                {
                    anim.SetTrigger("wireSpeakerChange"); //Trigger character replacement
                }
                else
                {
                    anim.SetTrigger("wirePop"); //Trigger intro animation
                }
            }
            else if (currentEvent.eventType == ConversationEventType.SpeakerOneSpeaks)
            {
                //Set the text
                string bubbleString = LocalizableStrings.shared.getConvoStringFromSectionAndId(currentEvent.sectionId, currentEvent.leftTextId);
                SetBubbleText(bubbleString);

                //Trigger bubble appearance animation
                anim.SetTrigger("wireBubblePop");
            }
            else
            {
                Debug.Log("WireUpdate Reached with unexpected eventType:" + currentEvent.eventType);
            }
        }
    }

    /// <summary>
    /// Replaces any existing portrait with the current event's speaker, then advances with no
    /// delay.
    /// </summary>
    public void callback_speakerChangeReady()
    {
        //KillCharacter
        if (speakerObj != null)
        {
            Destroy(speakerObj);
            speaker = null;
            speakerObj = null;
        }

        //BirthNewCharacter
        spawnCharacterIdInTransformWithMood(currentEvent.leftSpeakerId, currentEvent.leftSpeakerMood);
        setNextEventDelayRoutine(waitBeforeNextEvent(0.0f));
    }

    /// <summary>
    /// Finishes a close only when the current event is EndConversation or an end was requested.
    /// convo is kept if a reset is pending, so the incoming conversation isn't lost.
    /// </summary>
    public void callback_endConvo()
    {
        if (currentEvent != null)
        {
            if (currentEvent.eventType == ConversationEventType.EndConversation || endConvoFlag)
            {
                endConvoFlag = false;
                if (speakerObj != null)
                {
                    Destroy(speakerObj);
                    speaker = null;
                    speakerObj = null;
                }
                skipConvoFlag = false;
                waitingForUser = false;
                currentEvent = null;
                if (!resetIntoNewConvo)
                {
                    convo = null;
                }
                parentEnabler.setShouldShow(false);
            }
        }
    }

    /// <summary>
    /// Ignored unless the chat is waiting for input on a speaking or mood event. Otherwise it
    /// cancels the 10-second fallback and advances at once.
    /// </summary>
    public void nextButtonPressed()
    {
        if ((currentEvent != null) && waitingForUser)
        {
            if ((currentEvent.eventType == ConversationEventType.SpeakerOneSpeaks) || (currentEvent.eventType == ConversationEventType.SpeakerOneSetMood))
            {
                if (fallbackDelayRoutine != null)
                {
                    StopCoroutine(fallbackDelayRoutine);
                }
                waitingForUser = false;
                setNextEventDelayRoutine(waitBeforeNextEvent(0.0f));
                if (nextSound != null)
                {
                    nextSound.Play();
                }
            }
        }
    }

    /// <summary>
    /// When the event waits for input, a 10-second fallback is armed that advances even if nothing
    /// is pressed; otherwise the chat advances after postDelay. The fallback is started directly
    /// rather than through setNextEventDelayRoutine, so it runs alongside delayRoutine.
    /// </summary>
    public void textShown()
    {
        if (currentEvent.shouldWaitForInput)
        {
            waitingForUser = true;
            //Stop the routine if it's running
            if (fallbackDelayRoutine != null)
            {
                StopCoroutine(fallbackDelayRoutine);
            }
            //Set the fallback for if the player doesnt click
            fallbackDelayRoutine = waitBeforeNextEvent(10f);
            StartCoroutine(fallbackDelayRoutine);
        }
        else
        {
            setNextEventDelayRoutine(waitBeforeNextEvent(currentEvent.postDelay));
        }
    }

    /// <summary>
    /// User close: flags the end, cancels the fallback and plays the close animation.
    /// callback_endConvo accepts this close because endConvoFlag is set.
    /// </summary>
    public void endButtonPressed()
    {
        endConvoFlag = true;
        if (fallbackDelayRoutine != null)
        {
            StopCoroutine(fallbackDelayRoutine);
        }
        anim.SetTrigger("wireClose");
        if (skipSound != null)
        {
            skipSound.Play();
        }
    }

    /// <summary>
    /// Immediate close with no animation: resets the panel visuals and tears down at once.
    /// postConvoAction is dropped unless a new conversation is replacing this one.
    /// </summary>
    public void interruptToEnd()
    {
        Debug.Log("interrupt to end");
        endConvoFlag = true;
        if (!resetIntoNewConvo)
        {
            postConvoAction = null;
        }
        setClosedState();
        endConvoNow();
    }

    /// <summary>
    /// Run by OnDisable after a normal close, then cleared.
    /// </summary>
    public UnityAction postConvoAction;

    /// <summary>
    /// The mood's numeric enum value drives the "Emotions" float. The speaker prefab must have an
    /// Animator at Head/HeadWrapper.
    /// </summary>
    void setSpeakerObjectMood(GameObject speakerObject, SpeakerMood mood)
    {
        Animator faceAnim = speakerObject.transform.Find("Head/HeadWrapper").GetComponent<Animator>();
        float emotion = (float)mood;
        faceAnim.SetFloat("Emotions", emotion);
    }

    /// <summary>
    /// Requires speaker to be set, since the title comes from its localized display name.
    /// </summary>
    public void SetBubbleText(string text)
    {
        bubbleTitle.text = speaker.getLocalisedDisplayName();
        bubbleText.text = text;
    }

    /// <summary>
    /// Unconditional teardown used by interruptToEnd. Like callback_endConvo, it keeps convo while
    /// a reset is pending.
    /// </summary>
    public void endConvoNow()
    {
        endConvoFlag = false;
        if (speakerObj != null)
        {
            Destroy(speakerObj);
            speaker = null;
            speakerObj = null;
        }
        skipConvoFlag = false;
        currentEvent = null;
        if (!resetIntoNewConvo)
        {
            convo = null;
        }
        parentEnabler.setShouldShow(false);
    }

    /// <summary>
    /// Restores the hidden starting look: the mask and bubble become transparent, the mask is
    /// shrunk and shifted to x 206, and the bubble is set to half scale.
    /// </summary>
    public void setClosedState()
    {
        //set initial values
        chatMaskGroup.alpha = 0.0f;
        chatMaskTrans.anchoredPosition = new Vector2(206f, 0);
        chatMaskTrans.sizeDelta = new Vector2(22f, 10.7f);
        bubble1Group.alpha = 0.0f;
        bubble1Trans.localScale = new Vector3(0.5f, 0.5f, 0.5f);
    }
}
