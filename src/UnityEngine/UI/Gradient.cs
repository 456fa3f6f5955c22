/*
 * UI vertex effect that tints a graphic with a vertical gradient. It finds the lowest and highest
 * vertex, then blends each vertex's color from bottomColor to topColor by its relative height.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/Gradient")]
    public class Gradient : BaseVertexEffect
    {
        [SerializeField]
        private Color32 topColor = Color.white;

        [SerializeField]
        private Color32 bottomColor = Color.black;

        public override void ModifyVertices(List<UIVertex> vertexList)
        {
            if (!IsActive())
            {
                return;
            }

            int count = vertexList.Count;
            if (count > 0)
            {
                float bottomY = vertexList[0].position.y;
                float topY = vertexList[0].position.y;

                // The first vertex seeds both bounds, so the else-if still catches every new
                // minimum, since a new maximum can never also be below bottomY.
                for (int i = 1; i < count; i++)
                {
                    var vector3Y = vertexList[i].position.y;
                    if (vector3Y > topY)
                        topY = vector3Y;
                    else if (vector3Y < bottomY)
                        bottomY = vector3Y;
                }

                var uiElementHeight = topY - bottomY;

                for (int i = 0; i < count; ++i)
                {
                    var vert = vertexList[i];
                    // Example: with bottomY 0 and topY 40, a vertex at y 10 gets t = 0.25, a
                    // quarter of the way from bottomColor to topColor.
                    vert.color = Color32.Lerp(bottomColor, topColor, (vert.position.y - bottomY) / uiElementHeight);
                    vertexList[i] = vert;
                }
            }
        }
    }
}
