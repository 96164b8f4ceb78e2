// Stand-in for Unity's NavMesh, Ads and scene packages: no navmesh, no video. No engine code.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // Walks straight toward the destination each frame.
        void Update()
        {
            if (destination.HasValue)
                transform.position = Vector3.MoveTowards(transform.position, destination.Value, speed * Time.deltaTime);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => Host.adReady;

        public static void Show(string placementId, ShowOptions options) => options.resultCallback?.Invoke(Host.adResult);
    }
}

namespace UnityEngine.SceneManagement
{
    // The scripts only import this namespace.
    public static class SceneManager { }
}
