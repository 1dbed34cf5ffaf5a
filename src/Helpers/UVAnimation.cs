/*
 * Scrolls a RawImage's texture by shifting its UV rectangle by Speed per second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Helpers
{ 
	public class UVAnimation : MonoBehaviour
	{
		public RawImage Texture;
		public Vector2 Speed = new Vector2(0.1f, 0);

		public void Update()
		{
			if (Texture == null)
			{
				// Removes itself once the image is gone.
				Destroy(this);
				return;
			}
			var uv = Texture.uvRect;
			Texture.uvRect = new Rect(uv.x + Time.deltaTime * Speed.x, uv.y + Time.deltaTime * Speed.y, uv.width, uv.height);
		}
	}
}
