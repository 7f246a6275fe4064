/*
 * Draws an outline around a UI graphic by copying its triangle vertices eight times. The copies
 * are offset along both diagonals and both axes by the effect distance and tinted with the effect
 * color, and the original vertices are drawn last, on top. Each property setter marks the
 * graphic's vertices dirty so the mesh is rebuilt. For best-fit text, the offsets shrink with the
 * font size that was actually used.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Nicer Outline")]
	public class NicerOutline : BaseMeshEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);

		[SerializeField]
		private bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get
			{
				return m_EffectColor;
			}
			set
			{
				m_EffectColor = value;
				if (base.graphic != null)
				{
					base.graphic.SetVerticesDirty();
				}
			}
		}

		public Vector2 effectDistance
		{
			get
			{
				return m_EffectDistance;
			}
			set
			{
				// Each component is clamped to the range -600 to 600, and the mesh is only rebuilt
				// when the clamped value changes.
				if (value.x > 600f)
				{
					value.x = 600f;
				}
				if (value.x < -600f)
				{
					value.x = -600f;
				}
				if (value.y > 600f)
				{
					value.y = 600f;
				}
				if (value.y < -600f)
				{
					value.y = -600f;
				}
				if (m_EffectDistance != value)
				{
					m_EffectDistance = value;
					if (base.graphic != null)
					{
						base.graphic.SetVerticesDirty();
					}
				}
			}
		}

		public bool useGraphicAlpha
		{
			get
			{
				return m_UseGraphicAlpha;
			}
			set
			{
				m_UseGraphicAlpha = value;
				if (base.graphic != null)
				{
					base.graphic.SetVerticesDirty();
				}
			}
		}

		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			// Growing the list to twice its count once avoids repeated reallocation while a full
			// copy of the range is appended.
			int neededCapacity = verts.Count * 2;
			if (verts.Capacity < neededCapacity)
			{
				verts.Capacity = neededCapacity;
			}
			for (int i = start; i < end; i++)
			{
				UIVertex item = verts[i];
				// The untouched vertex is appended and the one in place becomes the shadow, so
				// shadows end up earlier in the list and draw beneath. Each later pass works on
				// the appended block, which leaves the original vertices last.
				verts.Add(item);
				Vector3 position = item.position;
				position.x += x;
				position.y += y;
				item.position = position;
				Color32 shadowColor = color;
				if (m_UseGraphicAlpha)
				{
					// Scales the shadow alpha by the vertex alpha: an effect alpha of 128 over a
					// vertex alpha of 255 stays 128, and over 0 becomes 0.
					shadowColor.a = (byte)(shadowColor.a * verts[i].color.a / 255);
				}
				item.color = shadowColor;
				verts[i] = item;
			}
		}

		public override void ModifyMesh(VertexHelper vertexHelper)
		{
			if (IsActive())
			{
				List<UIVertex> list = new List<UIVertex>();
				vertexHelper.GetUIVertexStream(list);
				ModifyVertices(list);
				vertexHelper.Clear();
				vertexHelper.AddUIVertexTriangleStream(list);
			}
		}

		public void ModifyVertices(List<UIVertex> verts)
		{
			if (IsActive())
			{
				Text text = GetComponent<Text>();
				float bestFitScale = 1f;
				if (text && text.resizeTextForBestFit)
				{
					// For example, a maximum size of 41 with 20 used gives 0.5, which halves the
					// outline offset.
					bestFitScale = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);
				}
				float x = effectDistance.x * bestFitScale;
				float y = effectDistance.y * bestFitScale;
				int start = 0;
				int count = verts.Count;
				ApplyShadow(verts, effectColor, start, verts.Count, x, y);
				start = count;
				count = verts.Count;
				ApplyShadow(verts, effectColor, start, verts.Count, x, -y);
				start = count;
				count = verts.Count;
				ApplyShadow(verts, effectColor, start, verts.Count, -x, y);
				start = count;
				count = verts.Count;
				ApplyShadow(verts, effectColor, start, verts.Count, -x, -y);
				start = count;
				count = verts.Count;
				ApplyShadow(verts, effectColor, start, verts.Count, x, 0f);
				start = count;
				count = verts.Count;
				ApplyShadow(verts, effectColor, start, verts.Count, -x, 0f);
				start = count;
				count = verts.Count;
				ApplyShadow(verts, effectColor, start, verts.Count, 0f, y);
				start = count;
				count = verts.Count;
				ApplyShadow(verts, effectColor, start, verts.Count, 0f, -y);
			}
		}
	}
}
