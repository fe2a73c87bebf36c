using UnityEngine;
using CalveRel;


/// <summary>
/// ConversationEvent is used to have single non-advancing messages as well as advancing side by side coversations
/// </summary> 

[System.Serializable]
public class ConversationEvent
{
	/// <summary>
	/// The defaults describe a single speaker that waits for input, with no mood change and no post
	/// delay.
	/// </summary>
	public ConversationEventType	eventType 					= ConversationEventType.SingleSpeaker;
    public int                      sectionId;
    public int                      leftSpeakerId;
    public int                      rightSpeakerId;
    
    public int                      leftTextId;
	/// <summary>
	/// Each side carries an id, literal text and a text code, with both texts starting null.
	/// </summary>
	public string					leftText					= null;
	public string					leftTextCode				= null;
    
    public int                      rightTextId;
	public string					rightText					= null;
	public string					rightTextCode				= null;
    
    public bool                     shouldWaitForInput			= true;
    
    public SpeakerMood              leftSpeakerMood				= SpeakerMood.Normal;
    public SpeakerMood              rightSpeakerMood			= SpeakerMood.Normal;
    
    public float                    postDelay					= 0.0f;

    public float					propertyHeight				= 80.0f;

	/// <summary>
	/// Defaults to -1 when no event id is set.
	/// </summary>
	public int						unityEventId				= -1;
}

/// <summary>
/// Conversation holds a collection of ConversationEvent objects to direct the flow of the conversations
/// </summary>
public class Conversation : MonoBehaviour
{
    public ConversationEvent[]  events;
}
