/*
 * Plain data for one animation event: the function name, its typed arguments and when it fires.
 */
using UnityEngine;

namespace AnimationInstancing
{
	public class AnimationEvent
	{
		public string function;

		public int intParameter;

		public float floatParameter;

		public string stringParameter;

		public string objectParameter;

		public float time;
	}
}
