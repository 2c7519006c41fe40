// Stand-in for the Forge3D lightning beam: hits the first target ahead, hops on to nearby targets of the same tag.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Forge3D
{
	public class F3DLightning : MonoBehaviour
	{
		public float MaxBeamLength = 10;
		public int HopCount;
		public float HopRange;

		private readonly List<GameObject> _hitTargets = new List<GameObject>(); // hit in this activation
		private readonly List<Vector3> _points = new List<Vector3>(); // the drawn beam: start, hit, hops

		void OnEnable()
		{
			ClearHopTargets();
		}

		public void ClearHopTargets()
		{
			_hitTargets.Clear();
		}

		public void ResetVertext()
		{
			_points.Clear();
		}

		void Update()
		{
			Damage damage = GetComponent<Damage>();
			_points.Clear();
			_points.Add(transform.position);

			GameObject target = null;
			float nearest = float.MaxValue;
			foreach (RaycastHit hit in Physics.RaycastAll(transform.position, transform.forward, MaxBeamLength))
			{
				if (hit.distance < nearest && IsTarget(damage, hit.collider.tag))
				{
					nearest = hit.distance;
					target = hit.collider.gameObject;
				}
			}
			if (target == null)
			{
				_points.Add(transform.position + transform.forward * MaxBeamLength);
				return;
			}

			List<GameObject> chain = new List<GameObject>();
			_points.Add(transform.position + transform.forward * nearest);
			while (target != null)
			{
				chain.Add(target);
				if (damage != null && !_hitTargets.Contains(target))
				{
					_hitTargets.Add(target);
					target.SendMessage("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
				}
				if (chain.Count > HopCount) break;

				// The next hop: the nearest object of the same tag within HopRange, not yet in the chain.
				Vector3 from = target.transform.position;
				GameObject next = null;
				float best = HopRange;
				foreach (GameObject go in GameObject.FindGameObjectsWithTag(target.tag))
				{
					float d = Vector3.Distance(from, go.transform.position);
					if (d <= best && !chain.Contains(go))
					{
						best = d;
						next = go;
					}
				}
				target = next;
				if (target != null) _points.Add(target.transform.position);
			}
		}

		private static bool IsTarget(Damage damage, string tag)
		{
			return damage != null && Array.IndexOf(damage.TargetTag, tag) >= 0 && Array.IndexOf(damage.IgnoreTag, tag) < 0;
		}
	}
}
