// Stand-ins for Unity's UI, TextMeshPro, event system, tilemaps and scene manager; not the real ones.
// The event system's hit test finds the active, enabled UI Images whose rect holds the screen point:
// here a RectTransform's anchoredPosition is its centre in screen pixels and sizeDelta its size.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public float fontSizeMax;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (UI.Image image in Object.FindObjectsOfType<UI.Image>())
            {
                if (image.enabled && image.transform is RectTransform rect && Math.Abs(eventData.position.x - rect.anchoredPosition.x) <= rect.sizeDelta.x / 2
                    && Math.Abs(eventData.position.y - rect.anchoredPosition.y) <= rect.sizeDelta.y / 2)
                    raycastResults.Add(new RaycastResult { gameObject = image.gameObject });
            }
        }

        /// <summary>Whether the mouse is over a UI element.</summary>
        public bool IsPointerOverGameObject()
        {
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class Tile : TileBase
    {
        public Sprite sprite;
        public Tile(string name) { this.name = name; }
    }

    public class Tilemap : Behaviour
    {
        readonly Dictionary<Vector3Int, TileBase> cells = new Dictionary<Vector3Int, TileBase>();
        public bool HasTile(Vector3Int position) => cells.ContainsKey(position);
        public TileBase GetTile(Vector3Int position) => cells.TryGetValue(position, out TileBase t) ? t : null;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) cells.Remove(position);
            else cells[position] = tile;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>The host registers a builder for each scene name; it stands for the scene file.</summary>
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string activeScene = "";

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        /// <summary>Destroys every scene object not kept by DontDestroyOnLoad, then builds and wakes the new scene.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in Engine.Live().Where(g => g.transform.parent == null && !g.kept)) Engine.DestroyNow(go);
            activeScene = sceneName;
            Engine.building = true;
            try { builders[sceneName](); }
            finally { Engine.building = false; }
            Engine.FlushAwake();
            Engine.ApplyDestroys();
        }
    }
}
