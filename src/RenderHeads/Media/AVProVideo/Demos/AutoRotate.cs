/*
 * Spins its object at a random speed per axis, each between -32 and 32 degrees per second, and
 * picks new speeds after a random 5 to 10 seconds, first in Awake.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo.Demos
{
	[RequireComponent(typeof(Transform))]
	public class AutoRotate : MonoBehaviour
	{
		private float x;
		private float y;
		private float z;

		private float _timer;

        void Awake()
        {
			Randomise();
        }

        void Update()
        {
			transform.Rotate(this.x * Time.deltaTime, this.y * Time.deltaTime, this.z * Time.deltaTime);
			_timer -= Time.deltaTime;
			if (_timer <= 0f)
			{
				Randomise();
			}
        }

		void Randomise()
		{
			float angle = 32f;
			this.x = Random.Range(-angle, angle);
			this.y = Random.Range(-angle, angle);
			this.z = Random.Range(-angle, angle);
			_timer = Random.Range(5f, 10f);
		}
	}
}
