// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): it answers whether the host's last pointer press was on UI.
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem _current;

        // The scene's event system; one is made when the scene has none.
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                    _current = FindObjectOfType<EventSystem>();
                if (_current == null)
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return Host.PointerOverUI;
        }
    }
}
