using UnityEngine;
using Xunit;

public class PlatformTests : EngineTest
{
    // Job 3 (part): the post-load manager switches its scene's DelayedEnablers on and reports
    // completion once the registered behaviours have ticked through.
    [Fact]
    public void PostLoadInitEnablesDelayedObjectsAndCompletesAfterTheTicks()
    {
        var manager = Make<ScenePostLoadInitManager>();
        var enablers = new GameObject[3];
        for (int i = 0; i < enablers.Length; i++)
        {
            enablers[i] = new GameObject("delayed" + i);
            enablers[i].SetActive(false);
            enablers[i].AddComponent<DelayedEnabler>();
            enablers[i].transform.parent = manager.transform;
        }
        var waiter = Make<PL_OnScreenLog>();
        manager.addBehaviourToWaitFor(waiter, 2);

        Engine.Run(2);
        Assert.All(enablers, o => Assert.True(o.activeSelf));
        Assert.False(manager.HasFinishedEnabling());
        Assert.Equal(0.5f, manager.GetInitialisationCompletionProportion());

        manager.setTickForBehaviour(waiter);
        manager.setTickForBehaviour(waiter);
        Engine.Step();
        Assert.True(manager.HasFinishedEnabling());
    }

    // Job 5 (part): a key is read and rebound by action.
    [Fact]
    public void KeyBindingsGetAndSetTheKeyOfAnAction()
    {
        var bindings = new PCKeyBindings();
        Assert.Equal(KeyCode.Space, bindings.getKeyCodeForAction(VELVELOR_KeyAction.eJump));

        bindings.setKeyCodeForAction(KeyCode.J, VELVELOR_KeyAction.eJump);
        Assert.Equal(KeyCode.J, bindings.getKeyCodeForAction(VELVELOR_KeyAction.eJump));
    }
}
