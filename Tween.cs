using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALTEVEL
{
	/// <summary>Animates one parameter of a transform (or of its sprite/text) between two values; run by TweenEngine.</summary>
	public class Tween
	{
		internal static readonly List<Tween> running = new List<Tween>();
		static readonly Dictionary<string, Tween> byID = new Dictionary<string, Tween>();

		public Transform transform { get; private set; }
		public float TimeScale = 1;

		TweenParam param;
		TweenMode mode = TweenMode.Linear;
		TweenWrapMode wrap = TweenWrapMode.Once;
		float duration, delay, elapsed;
		Color from, to;
		bool hasFrom, begun;
		Action<Tween> onFinish;
		string id;

		public static Tween Create(Transform t, TweenParam param, float time)
		{
			return new Tween { transform = t, param = param, duration = time };
		}

		public static Tween GetAnimationByID(string id)
		{
			Tween t;
			return byID.TryGetValue(id, out t) ? t : null;
		}

		public Tween Range(Vector3 from, Vector3 to) { this.from = V(from); hasFrom = true; this.to = V(to); return this; }
		public Tween Range(Color from, Color to) { this.from = from; hasFrom = true; this.to = to; return this; }
		public Tween RangeEnd(Vector3 to) { this.to = V(to); return this; }
		public Tween RangeEnd(Color to) { this.to = to; return this; }
		public Tween LerpMode(TweenMode mode) { this.mode = mode; return this; }
		public Tween WrapMode(TweenWrapMode wrap) { this.wrap = wrap; return this; }
		public Tween Delayed(float delay) { this.delay = delay; return this; }
		public Tween SetOnFinish(Action<Tween> onFinish) { this.onFinish = onFinish; return this; }
		public Tween SetID(string id) { this.id = id; return this; }

		public Tween Start()
		{
			elapsed = 0;
			begun = false;
			if (!running.Contains(this)) running.Add(this);
			if (id != null) byID[id] = this;
			TweenEngine.Instance.enabled = true;
			return this;
		}

		public void Stop()
		{
			running.Remove(this);
			if (id != null && GetAnimationByID(id) == this) byID.Remove(id);
		}

		/// <summary>Advances by dt seconds; false once the tween is over.</summary>
		internal bool Step(float dt)
		{
			if (transform == null) { Stop(); return false; }
			elapsed += dt * TimeScale;
			if (elapsed < delay) return true;
			if (!begun)
			{
				begun = true;
				if (!hasFrom) from = Get();
				running.RemoveAll(t => t != this && t.begun && t.transform == transform && t.param == param);
			}
			float t = duration > 0 ? (elapsed - delay) / duration : 1;
			bool over = wrap == TweenWrapMode.Once ? t >= 1 : wrap == TweenWrapMode.PingPongOnce && t >= 2;
			if (wrap == TweenWrapMode.Loop) t %= 1;
			else if (wrap != TweenWrapMode.Once) t = Mathf.PingPong(t, 1);
			if (over) t = wrap == TweenWrapMode.Once ? 1 : 0;
			float k = Ease(Mathf.Clamp01(t));
			Set(new Color(from.r + (to.r - from.r) * k, from.g + (to.g - from.g) * k, from.b + (to.b - from.b) * k, from.a + (to.a - from.a) * k));
			if (!over) return true;
			Stop();
			if (onFinish != null) onFinish(this);
			return false;
		}

		float Ease(float t)
		{
			switch (mode)
			{
				case TweenMode.Smooth: return t * t * (3 - 2 * t);
				case TweenMode.SlowStart: return t * t;
				case TweenMode.SlowEnd: return 1 - (1 - t) * (1 - t);
				case TweenMode.SlowStartEnd: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
				case TweenMode.Bounce:
					if (t < 1 / 2.75f) return 7.5625f * t * t;
					if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			}
			return t;
		}

		static Color V(Vector3 v) { return new Color(v.x, v.y, v.z, 0); }

		Color Get()
		{
			switch (param)
			{
				case TweenParam.Position: return V(transform.localPosition);
				case TweenParam.Rotation: return V(transform.localEulerAngles);
				case TweenParam.Scale: return V(transform.localScale);
				case TweenParam.SpriteRendererColor: return transform.GetComponent<SpriteRenderer>().color;
				case TweenParam.tk2dSpriteColor: return transform.GetComponent<tk2dBaseSprite>().color;
				case TweenParam.tk2dSpriteScale: return V(transform.GetComponent<tk2dBaseSprite>().scale);
				case TweenParam.tk2dTextMeshColor: return transform.GetComponent<tk2dTextMesh>().color;
				case TweenParam.TextMeshColor: return transform.GetComponent<TextMesh>().color;
				default: return transform.GetComponent<TMPro.TextMeshPro>().color;
			}
		}

		void Set(Color c)
		{
			var v = new Vector3(c.r, c.g, c.b);
			switch (param)
			{
				case TweenParam.Position: transform.localPosition = v; break;
				case TweenParam.Rotation: transform.localEulerAngles = v; break;
				case TweenParam.Scale: transform.localScale = v; break;
				case TweenParam.SpriteRendererColor: transform.GetComponent<SpriteRenderer>().color = c; break;
				case TweenParam.tk2dSpriteColor: transform.GetComponent<tk2dBaseSprite>().color = c; break;
				case TweenParam.tk2dSpriteScale: transform.GetComponent<tk2dBaseSprite>().scale = v; break;
				case TweenParam.tk2dTextMeshColor: transform.GetComponent<tk2dTextMesh>().color = c; break;
				case TweenParam.TextMeshColor: transform.GetComponent<TextMesh>().color = c; break;
				default: transform.GetComponent<TMPro.TextMeshPro>().color = c; break;
			}
		}
	}
}
