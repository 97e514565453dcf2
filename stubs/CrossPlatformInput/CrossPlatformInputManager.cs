// Stand-in for Unity's CrossPlatformInput (UnityStandardAssets.CrossPlatformInput): named axes that
// whoever plays the input's part sets. Not Unity's code.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>What SetAxis last set for the name, else 0.</summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0f;
		public static void SetAxis(string name, float value) => axes[name] = value;
	}
}
