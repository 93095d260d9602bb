// Stand-in for the engine's UI: UIBehaviour, Graphic, Text, Image, Button, BaseMeshEffect, and the
// mesh a graphic is drawn with (VertexHelper, UIVertex). Nothing is drawn: a Button press is the
// host's tap, which runs onClick while the button is interactable.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;
    }
}

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool enabled = true;

        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }

    public class Graphic : UIBehaviour
    {
        public Color color;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced
        }

        public Type type;
        public Sprite overrideSprite;
    }

    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>
    /// A graphic's mesh: vertices and the triangles that index them.
    /// </summary>
    public class VertexHelper
    {
        private List<UIVertex> vertices = new List<UIVertex>();
        private List<int> indices = new List<int>();

        public int currentVertCount
        {
            get { return vertices.Count; }
        }

        public void AddVert(UIVertex vertex)
        {
            vertices.Add(vertex);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = vertices[i];
        }

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            this.indices.AddRange(indices.Select(i => i + vertices.Count));
            vertices.AddRange(verts);
        }

        /// <summary>
        /// One vertex for each corner of each triangle.
        /// </summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(indices.Select(i => vertices[i]));
        }
    }
}
