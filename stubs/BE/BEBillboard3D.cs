// Stand-in for the BE kit's billboard: keeps its object facing the main camera.
using UnityEngine;

namespace BE
{
	public class BEBillboard3D : MonoBehaviour
	{
		void LateUpdate()
		{
			Camera cam = Camera.main;
			if (cam != null)
				transform.rotation = cam.transform.rotation;
		}
	}
}
