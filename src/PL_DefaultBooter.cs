/*
 * Boots the platform layer on Start by loading its scenes additively in three ordered steps: core
 * scene, mandatory game-specific scenes, then scenes required for builds.
 */
using UnityEngine;
using PlatformLayer;

public class PL_DefaultBooter : MonoBehaviour 
{

    private void Start()
    {
        PlatformLayer.SceneHelper.StepOne_AdditiveLoad_CorePlatformLayerScene();
        PlatformLayer.SceneHelper.StepTwo_AdditiveLoad_MandatoryGameSpecificScenes();
        PlatformLayer.SceneHelper.StepThree_AdditiveLoad_CoreAndGameSpecificScenesRequiredForBuilds();
    }
}
