/*
 * Gives one interface for recoloring, locating and color-tweening a UI element that may be a
 * TextMesh, SpriteRenderer, tk2dBaseSprite or tk2dTextMesh. Each public constructor stores one
 * component and records its kind in type. Color, Transform and GetTween then switch on that kind
 * to reach the stored component. Generate inspects a Transform and builds the wrapper for the
 * first kind of component it finds.
 */
using System;
using UnityEngine;

namespace ALTEVEL
{
	public class UIUnit
	{
		TextMesh textMesh;
		SpriteRenderer spriteRend;
		tk2dBaseSprite baseSprite;
		tk2dTextMesh textMeshTK2D;

		/// <summary>
		/// Chooses which of the four component fields is live; the other three stay null.
		/// </summary>
		Type type;

		enum Type
		{
			Undefined,
			TextMesh,
			SpriteRenderer,
			tk2dBaseSprite,
			tk2dTextMesh
		}

		UIUnit()
		{
			
		}

		public UIUnit(TextMesh textMesh)
		{
			this.textMesh = textMesh;
			type = Type.TextMesh;
		}

		public UIUnit(SpriteRenderer spriteRend)
		{
			this.spriteRend = spriteRend;
			type = Type.SpriteRenderer;
		}

		public UIUnit(tk2dBaseSprite baseSprite)
		{
			this.baseSprite = baseSprite;
			type = Type.tk2dBaseSprite;
		}

		public UIUnit(tk2dTextMesh textMeshTK2D)
		{
			this.textMeshTK2D = textMeshTK2D;
			type = Type.tk2dTextMesh;
		}

		public Color Color
		{
			set
			{
				switch (type)
				{
					case Type.SpriteRenderer: spriteRend.color = value; break;
					case Type.TextMesh: textMesh.color = value; break;
					case Type.tk2dBaseSprite: baseSprite.color = value; break;
					case Type.tk2dTextMesh: textMeshTK2D.color = value; break;
					default: Utils.print("Warning: color undefined type!"); break;
				}
			}
		}

		public Transform Transform
		{
			get
			{
				switch (type)
				{
					case Type.SpriteRenderer: return spriteRend.transform;
					case Type.TextMesh: return textMesh.transform;
					case Type.tk2dBaseSprite: return baseSprite.transform;
					case Type.tk2dTextMesh: return textMeshTK2D.transform;
					default:
						Utils.print("Warning: color undefined type!");
						return null;
				}
			}
		}

		/// <summary>
		/// The tween targets the component's Transform with the TweenParam that animates that
		/// kind's color; it is only created here, not started.
		/// </summary>
		public Tween GetTween(float time)
		{
			switch (type)
			{
				case Type.SpriteRenderer: return Tween.Create(Transform, TweenParam.SpriteRendererColor, time);
				case Type.TextMesh: return Tween.Create(Transform, TweenParam.TextMeshColor, time);
				case Type.tk2dBaseSprite: return Tween.Create(Transform, TweenParam.tk2dSpriteColor, time);
				case Type.tk2dTextMesh: return Tween.Create(Transform, TweenParam.tk2dTextMeshColor, time);
				default:
					Utils.print("Warning: tween undefined type!");
					return null;
			}
		}

		/// <summary>
		/// Probe order is TextMesh, SpriteRenderer, tk2dBaseSprite, tk2dTextMesh, so an object
		/// carrying more than one gets the earliest. A null transform, one inactive in the
		/// hierarchy, or one with none of these components yields null.
		/// </summary>
		public static UIUnit Generate(Transform t)
		{
			if (t == null || !t.gameObject.activeInHierarchy)
				return null;

			TextMesh textMesh = t.GetComponent<TextMesh>();
			if (textMesh != null)
			{
				return new UIUnit(textMesh);
			}

			// The cast gives null when the renderer is not a SpriteRenderer, for example a
			// MeshRenderer, so the search moves on to the tk2d checks.
			SpriteRenderer spriteRend = t.GetComponent<Renderer>() as SpriteRenderer;
			if (spriteRend != null)
			{
				return new UIUnit(spriteRend);
			}

			tk2dBaseSprite baseSprite = t.GetComponent<tk2dBaseSprite>();
			if (baseSprite != null)
			{
				return new UIUnit(baseSprite);
			}

			tk2dTextMesh textMeshTK2D = t.GetComponent<tk2dTextMesh>();
			if (textMeshTK2D != null)
			{
				return new UIUnit(textMeshTK2D);
			}

			return null;
		}
	}
}
