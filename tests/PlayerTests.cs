using UnityEngine;
using Xunit;

public class PlayerTests : EngineTest
{
    [Fact]
    public void PauseHoldsUntilTheLastObserverResumes()
    {
        var pause = Make<GamePauseController>();
        object wheel = new object(), terminal = new object();

        pause.pauseForObserver(wheel);
        pause.pauseForObserver(terminal);
        pause.resumeForObserver(wheel);
        Assert.True(GamePauseController.paused);
        Assert.Equal(0f, Time.timeScale);

        pause.resumeForObserver(terminal);
        Assert.False(GamePauseController.paused);
        Assert.Equal(1f, Time.timeScale);
    }
}
