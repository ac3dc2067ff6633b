// A stand-in for the Unity engine: the plain components and assets the scripts use. No drawing and
// no sound: each keeps the state that the scripts set and read.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Component
    {
        public float startWidth;
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class AudioSource : Component
    {
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";

        /// <summary>No renderer here, so there is no alpha to fade.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class Button : Component { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, through the builder the host registered.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Engine.builders.ContainsKey(sceneName))
                Engine.pendingScene = sceneName;
            else
                Debug.LogError("Scene '" + sceneName + "' is not in the build");
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public interface ITilemap { }

    public class Tile : Object
    {
        public Color color = Color.white;
        public GameObject gameObject;

        public virtual bool StartUp(Vector3Int position, ITilemap tilemap, GameObject go) => true;
    }

    /// <summary>Keeps each cell's tile with the tile's colour at the moment it was set.</summary>
    public class Tilemap : Component, ITilemap
    {
        readonly Dictionary<Vector3Int, (Tile tile, Color color)> cells = new Dictionary<Vector3Int, (Tile, Color)>();
        readonly Dictionary<Vector3Int, GameObject> instances = new Dictionary<Vector3Int, GameObject>();
        readonly Dictionary<Vector3Int, Matrix4x4> matrices = new Dictionary<Vector3Int, Matrix4x4>();

        /// <summary>A tile with a gameObject gets a copy of it placed at the cell.</summary>
        public void SetTile(Vector3Int position, Tile tile)
        {
            if (instances.Remove(position, out GameObject old))
                Destroy(old);
            cells[position] = (tile, tile.color);
            GameObject instance = null;
            if (tile.gameObject != null)
                instances[position] = instance = Instantiate(tile.gameObject, transform.position + new Vector3(position.x, position.y, 0), Quaternion.identity);
            tile.StartUp(position, this, instance);
        }

        public Color GetColor(Vector3Int position) => cells.TryGetValue(position, out var cell) ? cell.color : default;

        public void ClearAllTiles()
        {
            foreach (GameObject instance in instances.Values)
                Destroy(instance);
            cells.Clear();
            instances.Clear();
            matrices.Clear();
        }

        public void SetTransformMatrix(Vector3Int position, Matrix4x4 transform) => matrices[position] = transform;
    }
}
