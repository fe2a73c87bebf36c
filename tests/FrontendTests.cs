using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrontendTests : EngineTest
{
    /// <summary>A child holding a component, under the given parent, by path ("A/B").</summary>
    static T Child<T>(Transform parent, string path) where T : Component
    {
        foreach (string name in path.Split('/'))
        {
            Transform next = parent.FindChild(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.SetParent(parent);
            }
            parent = next;
        }
        return parent.GetComponent<T>() ?? parent.gameObject.AddComponent<T>();
    }

    [Fact]
    public void SpeechBubbleFollowsItsSpeakerAndGoesAfterItsTime()
    {
        new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
        var bubble = new GameObject("BlueBubble", typeof(RectTransform), typeof(Animator));
        Child<Text>(bubble.transform, "BubbleWrapper/Bubble_CharName");
        Child<Text>(bubble.transform, "BubbleWrapper/Bubble_Text");
        bubble.AddComponent<DialoguePopup>();
        var canvasObject = new GameObject("PopupCanvas", typeof(RectTransform));
        canvasObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        var canvas = canvasObject.AddComponent<PopupDialogCanvas>();
        canvas.blueSpeechBubble = bubble;
        var speaker = new GameObject("Speaker").transform;
        speaker.position = new Vector3(0, -1, 10);

        canvas.showBubbleForText("Kenji", "Over here!", true, 2f, speaker, Vector3.up);
        Engine.Step();
        DialoguePopup shown = canvasObject.GetComponentInChildren<DialoguePopup>();
        Assert.Equal("Kenji", shown.dialogTitle.text);
        Assert.Equal("Over here!", shown.dialogText.text);
        Assert.True(shown.anim.GetBool("show"));
        Assert.Equal(Vector2.zero, shown.thisRect.anchoredPosition);

        speaker.position = new Vector3(3, -1, 10);
        Engine.Step();
        Assert.True(shown.thisRect.anchoredPosition.x > 0);

        Engine.RunFor(2.1f);
        Assert.False(shown.anim.GetBool("show"));
        Engine.RunFor(2.1f);
        Assert.True(shown == null);
    }
}
