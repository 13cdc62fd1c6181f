// Stand-in for Vectrosity (VectorLine): a line keeps its points, width and colour on its own UI object; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete
    }

    public enum Joins
    {
        Weld,
        None
    }

    public class VectorLine
    {
        public List<Vector2> points2;
        public float lineWidth;
        public Color color = Color.white;
        public RectTransform rectTransform { get; private set; }

        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            points2 = points;
            lineWidth = width;
            rectTransform = (RectTransform)new GameObject(name).transform;
        }

        public void Draw()
        {
        }

        public void SetColor(Color newColor)
        {
            color = newColor;
        }
    }
}
