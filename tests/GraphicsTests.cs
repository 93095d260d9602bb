/*
 * Checks the PolygonImage mesh effect and how MoviePlayer answers events. Modify puts a red image
 * on a new object, feeds a hand-built quad through that object's PolygonImage and returns the
 * mesh. Sprite builds a three-vertex sprite whose triangle list each test chooses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GraphicsTests : GameTest
{
    private static readonly Color red = new Color(1, 0, 0, 1);

    /// <summary>
    /// A Simple image's quad from (10, 20) to (30, 60), run through PolygonImage.
    /// </summary>
    private static VertexHelper Modify(Sprite sprite, Image.Type type = Image.Type.Simple, int corners = 4)
    {
        var gameObject = new GameObject("image");
        var image = gameObject.AddComponent<Image>();
        image.type = type;
        image.color = red;
        image.overrideSprite = sprite;
        var vh = new VertexHelper();
        // Corners go bottom-left, top-left, top-right, bottom-right, and a corners value below
        // four gives a mesh that is not a quad. Each vertex carries only a position, so any color
        // or uv in the result comes from the effect.
        var quad = new[] { new Vector2(10, 20), new Vector2(10, 60), new Vector2(30, 60), new Vector2(30, 20) };
        for (int i = 0; i < corners; i++)
        {
            vh.AddVert(new UIVertex { position = quad[i] });
        }
        gameObject.AddComponent<PolygonImage>().ModifyMesh(vh);
        return vh;
    }

    private static Sprite Sprite(params ushort[] triangles)
    {
        return new Sprite
        {
            vertices = new[] { new Vector2(-1, -1), new Vector2(0, 1), new Vector2(1, -1) },
            uv = new[] { new Vector2(0.1f, 0.2f), new Vector2(0.3f, 0.4f), new Vector2(0.5f, 0.6f) },
            triangles = triangles,
            bounds = new Bounds(new Vector3(0, 0, 0), new Vector3(2, 2, 0))
        };
    }

    [Fact]
    public void PolygonImageDrawsTheSpritesTightMeshInsideTheQuad()
    {
        var stream = new List<UIVertex>();
        Modify(Sprite(2, 1, 0)).GetUIVertexStream(stream);
        // The sprite's 2x2 bounds stretch over the 20x40 quad. Vertex 2 at (1, -1) lands at (30,
        // 20), vertex 1 at (0, 1) at (20, 60), and vertex 0 at (-1, -1) at (10, 20), in the
        // triangle's order.
        Assert.Equal(new Vector3(30, 20, 0), stream[0].position);
        Assert.Equal(new Vector3(20, 60, 0), stream[1].position);
        Assert.Equal(new Vector3(10, 20, 0), stream[2].position);
        Assert.Equal(new Vector2(0.5f, 0.6f), stream[0].uv0);
        Assert.All(stream, vertex => Assert.Equal(red, vertex.color));
    }

    [Fact]
    public void PolygonImageLeavesQuadsOtherTypesAndOtherMeshesAlone()
    {
        // Six indices make two triangles, and the test expects the quad's four vertices kept.
        Assert.Equal(4, Modify(Sprite(0, 1, 2, 2, 1, 0)).currentVertCount);
        Assert.Equal(4, Modify(Sprite(2, 1, 0), Image.Type.Sliced).currentVertCount);
        Assert.Equal(3, Modify(Sprite(2, 1, 0), Image.Type.Simple, 3).currentVertCount);
    }

    [Fact]
    public void MoviePlayerAnswersTheOpeningMovieEventUntilDestroyed()
    {
        var player = new GameObject("movie").AddComponent<MoviePlayer>();
        PlayerLoop.RunFrame();
        EventManager.instance.SendEvent(EventManager.EventID.PlayOpeningMovie);
        Assert.Contains("MoviePlayer OnPlayOpeningMovie", console.ToString());
        Object.Destroy(player);
        // Clearing the captured output lets the second check see only what the second send prints.
        console.GetStringBuilder().Clear();
        EventManager.instance.SendEvent(EventManager.EventID.PlayOpeningMovie);
        Assert.DoesNotContain("MoviePlayer", console.ToString());
    }
}
