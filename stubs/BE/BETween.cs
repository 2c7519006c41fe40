// Stand-in for the BE tween kit: a tween component that moves, fades or switches its object frame by frame.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BE
{
	public class BETween : MonoBehaviour
	{
		public BETweenMethod method = BETweenMethod.linear;
		public float delay;
		public Action onFinish;

		[SerializeField] private BETweenType type;
		[SerializeField] private float duration;
		[SerializeField] private float elapsed;
		[SerializeField] private Vector3 fromPos;
		[SerializeField] private Vector3 toPos;
		[SerializeField] private float fromValue;
		[SerializeField] private float toValue;
		[SerializeField] private bool active;

		public static BETween anchoredPosition(GameObject go, float duration, Vector3 to)
		{
			Vector2 p = go.GetComponent<RectTransform>().anchoredPosition;
			return anchoredPosition(go, duration, new Vector3(p.x, p.y, 0), to);
		}

		public static BETween anchoredPosition(GameObject go, float duration, Vector3 from, Vector3 to)
		{
			BETween tween = Add(go, BETweenType.anchoredPosition, duration);
			tween.fromPos = from;
			tween.toPos = to;
			return tween;
		}

		public static BETween alpha(GameObject go, float duration, float from, float to)
		{
			BETween tween = Add(go, BETweenType.alpha, duration);
			tween.fromValue = from;
			tween.toValue = to;
			return tween;
		}

		public static BETween alphaStandart(GameObject go, float duration, float delay, float to)
		{
			// Fades from the alpha the object has now.
			Graphic graphic = go.GetComponentInChildren<Graphic>(true);
			Renderer renderer = go.GetComponentInChildren<Renderer>(true);
			float from = graphic != null ? graphic.color.a : renderer != null ? renderer.material.color.a : 1;
			BETween tween = alpha(go, duration, from, to);
			tween.type = BETweenType.alphaStandart;
			tween.delay = delay;
			return tween;
		}

		public static BETween enable(GameObject go, float duration, bool active)
		{
			BETween tween = Add(go, BETweenType.active, duration);
			tween.active = active;
			return tween;
		}

		// A new tween replaces the running tween of the same kind on the object.
		private static BETween Add(GameObject go, BETweenType type, float duration)
		{
			foreach (BETween old in go.GetComponents<BETween>())
			{
				if (old.type == type)
				{
					old.enabled = false;
					Destroy(old);
				}
			}
			BETween tween = go.AddComponent<BETween>();
			tween.type = type;
			tween.duration = duration;
			return tween;
		}

		void Update()
		{
			elapsed += Time.deltaTime;
			if (elapsed < delay) return;
			float t = duration > 0 ? Mathf.Clamp01((elapsed - delay) / duration) : 1;
			Apply(Ease(method, t));
			if (t < 1) return;

			if (type == BETweenType.active)
				gameObject.SetActive(active);
			enabled = false;
			if (onFinish != null) onFinish();
			Destroy(this);
		}

		private void Apply(float e)
		{
			if (type == BETweenType.anchoredPosition)
			{
				Vector3 p = fromPos + (toPos - fromPos) * e;
				GetComponent<RectTransform>().anchoredPosition = new Vector2(p.x, p.y);
			}
			else if (type == BETweenType.alpha || type == BETweenType.alphaStandart)
			{
				float a = fromValue + (toValue - fromValue) * e;
				foreach (Graphic graphic in GetComponentsInChildren<Graphic>(true))
				{
					Color c = graphic.color;
					c.a = a;
					graphic.color = c;
				}
				foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
				{
					Color c = renderer.material.color;
					c.a = a;
					renderer.material.color = c;
				}
			}
		}

		private static float Ease(BETweenMethod method, float t)
		{
			const float s = 1.70158f;
			switch (method)
			{
				case BETweenMethod.easeIn: return t * t;
				case BETweenMethod.easeOut: return t * (2 - t);
				case BETweenMethod.easeInOut: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
				case BETweenMethod.easeOutIn: return t < 0.5f ? Ease(BETweenMethod.easeOut, 2 * t) / 2 : 0.5f + Ease(BETweenMethod.easeIn, 2 * t - 1) / 2;
				case BETweenMethod.easeInBack: return t * t * ((s + 1) * t - s);
				case BETweenMethod.easeOutBack: t -= 1; return 1 + t * t * ((s + 1) * t + s);
				default: return t;
			}
		}
	}

	public static class BETweenExtensions
	{
		public static BETween anchoredPosition(this GameObject go, float duration, Vector2 to)
		{
			return BETween.anchoredPosition(go, duration, new Vector3(to.x, to.y, 0));
		}

		public static BETween anchoredPosition(this GameObject go, float duration, Vector2 from, Vector2 to)
		{
			return BETween.anchoredPosition(go, duration, new Vector3(from.x, from.y, 0), new Vector3(to.x, to.y, 0));
		}

		public static BETween alpha(this GameObject go, float duration, float from, float to)
		{
			return BETween.alpha(go, duration, from, to);
		}
	}

	public static class SceneTown
	{
		public static bool isModalShow;
	}
}
