// Stand-ins for Unity's UI, TextMeshPro, event system, scene manager and the analytics service:
// only what the game's scripts call. Scenes are not loaded; the host builds one world.
namespace UnityEngine.UI
{
    public class Button : MonoBehaviour { }
    public class Text : Component { public string text = ""; }
    public class Image : Component { public Sprite sprite; }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
        public UnityEngine.Color color;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public GameObject[] GetRootGameObjects() => Engine.roots.ToArray();
    }

    // Plain: the named scene becomes the active one; objects stay.
    public static class SceneManager
    {
        static string active = "";
        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName)
        {
            active = sceneName;
            Debug.Log("Scene " + sceneName + " loaded");
        }
    }
}

namespace UnityEngine.Analytics
{
    // Analytics service stand-in: the event is logged, not sent.
    public static class AnalyticsEvent
    {
        public static void GameStart() => Debug.Log("Analytics event: game_start");
    }
}
