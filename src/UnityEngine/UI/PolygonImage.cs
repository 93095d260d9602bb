/*
 * Mesh effect for a Simple-type Image that swaps the default four-vertex quad for the sprite's own
 * polygon mesh, so areas outside the sprite outline are not drawn. It reads the quad's bottom-left
 * and top-right corners, maps each sprite vertex from the sprite bounds into that rectangle, and
 * keeps the sprite's UVs and triangle list.
 */
using System.Collections.Generic;
using UnityEngine;
namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/PolygonImage", 16)]
    [RequireComponent(typeof(Image))]
    public class PolygonImage : BaseMeshEffect
    {
        protected PolygonImage()
        {
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            var targetImage = GetComponent<Image>();

            // Sliced, tiled and filled images keep their normal mesh.
            if (targetImage.type != Image.Type.Simple)
                return;

            var sprite = targetImage.overrideSprite;
            // Six triangle indices mean the sprite mesh is two triangles forming a rectangle, so
            // the default quad already matches it.
            if (sprite == null || sprite.triangles.Length == 6)
                return;
            // Runs only on the plain four-vertex quad, since the corner reads below assume
            // vertices 0 and 2 are opposite corners.
            if (vh.currentVertCount != 4)
                return;
            // 取得左下與右上的像素座標
            UIVertex vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, 0);
            Vector2 pixelBottomLeft = vertex.position;
            vh.PopulateUIVertex(ref vertex, 2);
            Vector2 pixelUpperRight = vertex.position;

            // 每個頂點做座標轉換
            int length = sprite.vertices.Length;
            var uiVertices = new List<UIVertex>(length);
            Vector2 center = sprite.bounds.center;

            // 如果想要像 TexturePack 一樣 Mesh 預設四周稍微大一點，可調 vectorScale 數值
            float vectorScale = 1;
            Vector2 vectorScaleRatio = new Vector2(
                vectorScale / sprite.bounds.size.x,
                vectorScale / sprite.bounds.size.y);

            for (int i = 0; i < length; i++)
            {
                // uv與寬高皆 0~1
                vertex = new UIVertex();
                // Normalises into 0..1 across the sprite bounds; a vertex on the right bound gives
                // (x - center.x) / size.x = 0.5, and adding 0.5 makes u = 1, the quad's right
                // edge.
                float u = (sprite.vertices[i].x - center.x) * vectorScaleRatio.x + 0.5f;
                float v = (sprite.vertices[i].y - center.y) * vectorScaleRatio.y + 0.5f;
                vertex.position = new Vector2(
                    Mathf.Lerp(pixelBottomLeft.x, pixelUpperRight.x, u),
                    Mathf.Lerp(pixelBottomLeft.y, pixelUpperRight.y, v));
                vertex.color = targetImage.color;
                // Each vertex keeps the sprite UV at the same index, so the texture lines up with
                // the polygon.
                vertex.uv0 = sprite.uv[i];
                uiVertices.Add(vertex);
            }

            // 取得呼叫函式所需三角形
            length = sprite.triangles.Length;
            var triangles = new List<int>(length);
            for (int i = 0; i < length; i++)
            {
                triangles.Add(sprite.triangles[i]);
            }

            // 重新視需求建構 Mesh
            vh.Clear();
            vh.AddUIVertexStream(uiVertices, triangles);
        }
    }

}
