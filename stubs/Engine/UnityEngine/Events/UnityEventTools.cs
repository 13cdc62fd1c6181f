// Stand-in for UnityEditor.Events.UnityEventTools: a listener set as the scene sets it (persistent), which RemoveAllListeners leaves in place.
namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call)
        {
            unityEvent.AddPersistentListener(call);
        }
    }
}
