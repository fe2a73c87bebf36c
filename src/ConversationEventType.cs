/// <summary>
/// What one step of a conversation does. Entries bring speakers on stage (the Invisible forms
/// without the entry animation), Speaks shows a line, SetMood changes a face, CallUnityEvent runs
/// one of the in-chat actions, EndConversation closes the chat.
/// </summary>
public enum ConversationEventType
{
    SingleSpeaker,
    SpeakerOneEnters,
    SpeakerTwoEnters,
    TwoSpeakersEnter,
    SpeakerOneEntersInvisible,
    SpeakerTwoEntersInvisible,
    TwoSpeakersEnterInvisible,
    SpeakerOneSpeaks,
    SpeakerTwoSpeaks,
    SpeakerOneSetMood,
    SpeakerTwoSetMood,
    SpeakerOneLeaves,
    SpeakerTwoLeaves,
    TwoSpeakersLeave,
    CallUnityEvent,
    EndConversation
}
