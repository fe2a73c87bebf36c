using UnityEngine;
using Xunit;

public class ScreenTests : EngineTest
{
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
