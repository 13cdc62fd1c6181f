/*
 * Draws a height profile of the current stage as a Vectrosity line inside this RectTransform. On
 * the first Update while active, it fetches the stage's raw heights, NormalizeData scales them to
 * fit, and GeneratePoints samples every fifth value into line points. The points stay cached so
 * height queries by tile number can be answered afterwards. The white line texture and the height
 * ratio are static, so every instance shares them.
 */
using UnityEngine;
using TdF.Player;
using System.Linq;
using TdF.ResourcesManagement.Loading;
using Vectrosity;
using DG.Tweening;

public class MiniMap : MonoBehaviour {

	public UnityEngine.Canvas TopologyCanvas;

	private const float LINE_WEIGHT = 10;
	private const float MIN_Y = 20;
	private const float RATIO_HEIGHT = 0.9f;
	private float maxPointsY = 1;
	private int steps = 5;
	private float ratioWidth = 1;
	private Vector2[] points;

	private float minimapWidth;
	private float cameraMarkerOffset;

	/// <summary>
	/// Scale factor set by the last NormalizeData call; because it is static, all minimaps share
	/// it.
	/// </summary>
	private static float ratio = 1f;

	private RectTransform rectTransform;

	private bool topologyGenerated = false;

	/// <summary>
	/// A single 4x4 white texture shared by all instances; the line's colour comes from SetColor,
	/// not from this texture.
	/// </summary>
	private static Texture2D topologyLineStaticTexture;

	private void Awake() {
		// Bounds queries read the parent's RectTransform, while GenerateTopology measures this
		// object's own RectTransform.
		rectTransform = gameObject.transform.parent.GetComponent<RectTransform>();
	}

	private void Update() {
		//topology
		if (!topologyGenerated && gameObject.activeInHierarchy) {
			// The flag is set before generating, so the topology is built only once, on the first
			// frame the object is active.
			topologyGenerated = true;
			EtapeData data = GameplayController.Instance.GetCorrectEtapeData();
			GenerateTopology(data.StaticData.RawData);
		}
	}

	private void OnDestroy() {
		// Destroying the shared texture and clearing the field lets the next GenerateTopology call
		// create it again.
		Destroy(topologyLineStaticTexture);
		topologyLineStaticTexture = null;
	}

	private void GenerateTopology(int[] rawData) {

		if (topologyLineStaticTexture == null) {
			topologyLineStaticTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
			for (int x = 0; x < topologyLineStaticTexture.width; x++) {
				for (int y = 0; y < topologyLineStaticTexture.height; y++) {
					topologyLineStaticTexture.SetPixel(x, y, Color.white);
				}
			}
			topologyLineStaticTexture.Apply();
		}

		RectTransform tr = GetComponent<RectTransform>();
		minimapWidth = tr.rect.width;
		// Horizontal units per raw sample, so the last sample lands at the minimap's right edge.
		ratioWidth = minimapWidth / rawData.Length;

		points = GeneratePoints(NormalizeData(rawData, MIN_Y, RATIO_HEIGHT), steps, ratioWidth);

		// Starting at 1 keeps the tallest-point value from ever being below 1.
		maxPointsY = 1f;
		//find max height of minimap
		for (int i = 0; i < points.Length; i++) {
			if (maxPointsY < points[i].y) {
				maxPointsY = points[i].y;
			}
		}

		VectorLine line = new VectorLine("Line", points.ToList(), topologyLineStaticTexture, LINE_WEIGHT, LineType.Continuous, Joins.Weld);

		line.Draw();
		line.SetColor(new Color(0.94f, 0.78f, 0.22f));
		line.rectTransform.localScale = Vector3.one;
		line.rectTransform.localPosition = Vector3.zero;
		line.rectTransform.anchoredPosition = Vector3.zero;
		line.rectTransform.anchorMin = Vector2.zero;
		line.rectTransform.anchorMax = Vector2.zero;
	}

	public float GetMinimapHeight(int tile) {
		if (points != null) {
			// Each point covers steps tiles, so with steps 5, tile 12 maps to point 2. Tiles past
			// the last point return 0 here, whereas GetHeightByTile clamps them to the ends.
			int pointIndex = tile / steps;
			if (pointIndex >= 0 && pointIndex < points.Length) {
				return points[pointIndex].y / 270f;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Normalize data and adjust its positions to fit to minimap
	/// </summary>
	/// <returns>The data.</returns>
	public static float[] NormalizeData(int[] data, float _minY, float _ratioHeight) {
		int min = data[0];
		int max = data[0];
		for (int i = 1; i < data.Length; i++) {
			int value = data[i];
			// While OUTGAME_TUTORIAL_II is set, the compared values are replaced by 20.
			if (TutorialController.OUTGAME_TUTORIAL_II) {
				value = 20;
			}
			if (value < min) {
				min = value;
			}
			if (value > max) {
				max = value;
			}
		}

		ratio = 1;
		// Only a range wider than MAX_TOPOLOGY_HEIGHT is compressed; narrower ranges keep a ratio
		// of 1.
		if (max - min > Globals.MAX_TOPOLOGY_HEIGHT / 1f) {
			ratio = (Globals.MAX_TOPOLOGY_HEIGHT / 1f) / (max - min);
		}

		//adjust y minimum to be equal value
		//to parametrized equalValue so the major part of a minimap doesn't cramped at the bottom screen.
		float coreMinY = _minY - min * _ratioHeight * ratio;

		//adjust points
		float[] heights = new float[data.Length];
		// Worked example with ratio 1, _ratioHeight 0.9 and _minY 20: data {10, 30, 20} gives
		// coreMinY 20 - 9 = 11 and heights 20, 38 and 29, so the lowest value sits at _minY.
		for (int i = data.Length - 1; i >= 0; i--) {
			int value = data[i];
			if (TutorialController.OUTGAME_TUTORIAL_II) {
				value = 20;
			}
			heights[i] = value * _ratioHeight * ratio + coreMinY;
		}
		return heights;
	}

	public static Vector2[] GeneratePoints(float[] heights, int _steps, float _ratioWidth) {
		// Two extra slots hold the end points. With 12 heights and steps 5, the array has 4
		// points; the loop fills indices 0 and 1 from samples 0 and 5, and indices 2 and 3 are
		// placed at x = 12 * _ratioWidth with the height of point 1.
		Vector2[] points = new Vector2[heights.Length/_steps + 2];
		for (int i = 0; i <= heights.Length-_steps; i+= _steps) {
			points[i / _steps] = new Vector2(i * _ratioWidth, heights[i]);
		}

		//adjust missing points
		points[points.Length - 2] = new Vector2(heights.Length * _ratioWidth, points[points.Length - 3].y);      //last-1
		points[points.Length - 1] = new Vector2(heights.Length * _ratioWidth, points[points.Length - 3].y);       //last
		return points;
	}

	private float GetHeightByTile(int tileNumber) {
		if (points == null) {
			return 0f;
		}

		// Out-of-range tiles are clamped to the first or last point rather than returning 0.
		int pointIndex = tileNumber / steps;
		if (pointIndex > points.Length - 1)
			pointIndex = points.Length - 1;
		else if (pointIndex < 0)
			pointIndex = 0;

		return points[pointIndex].y;
	}

	#region util

	public float GetRatioWidth() {
		return ratioWidth;
	}

	public float GetMinimapWidth() {
		return minimapWidth;
	}

	public Vector2 GetMinimapBounds() {
		return new Vector2(rectTransform.anchorMin.x, rectTransform.anchorMax.x);
	}

	#endregion
}
