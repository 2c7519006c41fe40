// Stand-in for the BitBenderGames touch camera: a pointer drag moves the camera over the ground (XZ) plane.
using UnityEngine;

namespace BitBenderGames
{
	public class MobileTouchCamera : MonoBehaviour
	{
		private const float DragThreshold = 10; // pixels

		public bool Enable = true;
		public bool IsDragging;

		private bool _pressed;
		private Vector3 _pressScreen;
		private Vector3 _grabPoint;

		private static MobileTouchCamera _instance;
		public static MobileTouchCamera getInstance()
		{
			if (_instance == null)
				_instance = FindObjectOfType<MobileTouchCamera>();
			return _instance;
		}

		void Update()
		{
			if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
			{
				// The release frame keeps IsDragging, so OnMouseUp handlers still see the drag.
				_pressed = false;
				IsDragging = false;
			}
			if (!Enable) return;

			if (Input.GetMouseButtonDown(0))
			{
				_pressed = GroundPoint(out _grabPoint);
				_pressScreen = Input.mousePosition;
				IsDragging = false;
			}
			else if (_pressed && Input.GetMouseButton(0))
			{
				if ((Input.mousePosition - _pressScreen).magnitude > DragThreshold)
					IsDragging = true;
				Vector3 point;
				if (IsDragging && GroundPoint(out point))
					transform.position += new Vector3(_grabPoint.x - point.x, 0, _grabPoint.z - point.z);
			}
		}

		// The point of the ground plane (y = 0) under the pointer.
		private bool GroundPoint(out Vector3 point)
		{
			Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			point = Vector3.zero;
			if (ray.direction.y > -0.0001f) return false;
			point = ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
			return true;
		}
	}
}
