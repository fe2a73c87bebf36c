using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : EngineTest
{
    internal static T Child<T>(Transform parent, string path) where T : Component
    {
        Transform t = parent;
        foreach (string name in path.Split('/'))
        {
            Transform next = t.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.SetParent(t);
            }
            t = next;
        }
        return t.gameObject.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
    }

    internal static void StringTable()
    {
        Make<PL_UpdateFirst>();
        Make<PLManager>();
        Make<PL_LocalisationManager>();
        Make<VELVELOR_GameSpecific>();
        Make<LocalizableStrings>();
        Make<GameControls>();
        Engine.Step();
    }

    /// <summary>The wire chat panel as the scene holds it, inside its wrapper, with its sounds.</summary>
    internal static WireChatCanvas WireChat()
    {
        Transform pivot = new GameObject("Pivot").transform;
        foreach (string clip in new[] { "StartSource", "nextClick", "skipClick" })
        {
            Child<AudioSource>(pivot, "MenuSoundEffects/WireChatSounds/" + clip);
        }
        GameObject wrapper = new GameObject("WireChatWrapper");
        ChildCanvasEnabler enabler = wrapper.AddComponent<ChildCanvasEnabler>();
        GameObject canvas = new GameObject("WireChatCanvas");
        canvas.transform.SetParent(wrapper.transform);
        enabler.childTransform = canvas.transform;
        canvas.AddComponent<Animator>();
        foreach (string part in new[] { "WireChatMask", "WireChatMask/Bubble1" })
        {
            Child<RectTransform>(canvas.transform, part).gameObject.AddComponent<CanvasGroup>();
        }
        Child<Transform>(canvas.transform, "WireChatMask/SpeakerOne");
        Child<Text>(canvas.transform, "WireChatMask/Bubble1/BubbleWrapper/Bubble_Text");
        Child<Text>(canvas.transform, "WireChatMask/Bubble1/BubbleWrapper/Bubble_CharName");
        Child<Button>(canvas.transform, "WireChatMask/ButtonChat_Close");
        Child<Button>(canvas.transform, "WireChatMask/ButtonChat_Next");
        WireChatCanvas chat = canvas.AddComponent<WireChatCanvas>();
        Engine.Step();
        return chat;
    }

    internal static void Speakers(params int[] ids)
    {
        SpeakerRegistry registry = Make<SpeakerRegistry>();
        registry.speakers = Array.ConvertAll(ids, id =>
        {
            Speaker speaker = new Speaker();
            speaker.speakerId = id;
            speaker.displayNameCode = "SPEAKER_" + id;
            speaker.speakerPrefab = new GameObject("Speaker" + id);
            Child<Animator>(speaker.speakerPrefab.transform, "Head/HeadWrapper");
            return speaker;
        });
    }

    internal static ConversationEvent Event(ConversationEventType type, int speakerId = 0, int textId = 0)
    {
        ConversationEvent e = new ConversationEvent();
        e.eventType = type;
        e.sectionId = 2;
        e.leftSpeakerId = speakerId;
        e.leftTextId = textId;
        return e;
    }

    internal static Conversation Convo(params ConversationEvent[] events)
    {
        Conversation convo = Make<Conversation>();
        convo.events = events;
        return convo;
    }

    // Job 51 (wire chat): the speaker enters from the registry, the line is looked up by its
    // section and id, the chat waits for next, and the follow-up runs once it has closed.
    [Fact]
    public void WireChatPlaysItsEventsThenTheFollowUp()
    {
        StringTable();
        Speakers(4);
        WireChatCanvas chat = WireChat();
        int followUps = 0;
        chat.convo = Convo(Event(ConversationEventType.SpeakerOneEnters, 4),
            Event(ConversationEventType.SpeakerOneSpeaks, 4, 9),
            Event(ConversationEventType.EndConversation));
        chat.postConvoAction = delegate { followUps++; };

        chat.initChat();
        Engine.RunFor(0.6f);
        Assert.True(WireChatCanvas.isShowing);
        Assert.Equal(ConversationEventType.SpeakerOneEnters, chat.currentEvent.eventType);
        Transform stage = chat.transform.Find("WireChatMask/SpeakerOne");
        Assert.Equal(1, stage.childCount);

        chat.callBack_wireUpdate();     // the animation's events, in their order
        chat.introComplete();
        Engine.Step();
        chat.callBack_wireUpdate();
        chat.textShown();
        Assert.Equal("VELVELOR_CONVO_2_9", chat.transform.Find("WireChatMask/Bubble1/BubbleWrapper/Bubble_Text").GetComponent<Text>().text);
        Assert.Equal("SPEAKER_4", chat.transform.Find("WireChatMask/Bubble1/BubbleWrapper/Bubble_CharName").GetComponent<Text>().text);
        Engine.RunFor(1f);
        Assert.True(chat.waitingForUser);

        chat.nextButtonPressed();
        Engine.Step();
        Assert.Equal(ConversationEventType.EndConversation, chat.currentEvent.eventType);
        chat.callback_endConvo();
        Engine.Run(2);
        Assert.False(WireChatCanvas.isShowing);
        Assert.Equal(1, followUps);
    }

    // The fades that missions and conversations chain: the action of each fade runs once, when
    // the screen is fully black (fadeIn) or fully revealed again (fadeOut).
    [Fact]
    public void ScreenBlockRunsEachFadeActionOnceWhenDone()
    {
        GameObject blockObj = new GameObject("ScreenBlock");
        CanvasGroup group = blockObj.AddComponent<CanvasGroup>();
        group.alpha = 0f;
        ScreenBlock block = blockObj.AddComponent<ScreenBlock>();
        int black = 0, revealed = 0;

        block.fadeIn(delegate { black++; block.fadeOut(delegate { revealed++; }); });
        Engine.RunFor(0.25f);
        Assert.Equal(0, black);
        Engine.RunFor(0.5f);
        Assert.Equal(1, black);
        Engine.RunFor(1f);
        Assert.Equal(1, revealed);
        Assert.Equal(0f, group.alpha);
        Engine.RunFor(1f);
        Assert.Equal(1, black);
        Assert.Equal(1, revealed);
    }
}
