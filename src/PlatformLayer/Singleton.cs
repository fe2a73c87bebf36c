/*
 * Keeps one static reference per type in Singleton<tType>. A MonoBehaviour extension registers the
 * first instance that calls it and destroys the GameObject of any later one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PlatformLayer
{
    public static class Singleton<tType> where tType : class
    {
        public static tType Instance { get; private set; }

        public static void CreateFrom(tType cInstanceToUseAsSingleton)
        {
            Instance = cInstanceToUseAsSingleton;
        }

        public static void DestroyBySettingToNull()
        {
            Instance = null;
        }
    }


    public static class UnityMonobehaviourSingletonHelper
    {
        // usage: InstanceAttemptingToBeSingleton.CreateSingletonOrDestroyIfDuplicate();

		public static bool CreateSingletonOrDestroyIfDuplicate<tType>(this tType cInstanceToHandle) where tType : MonoBehaviour
        {
            // Returns false after destroying so the caller knows it was rejected; Destroy is
            // deferred, so the rejected object finishes its current method and then gets
            // OnDestroy.
            if(Singleton<tType>.Instance != null)
            {
                GameObject.Destroy(cInstanceToHandle.gameObject);
                return false;
            }
            Singleton<tType>.CreateFrom(cInstanceToHandle);
            return true;
        }
    }
}
