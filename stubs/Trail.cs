/*
 * A plain stand-in for the trail renderer's Trail component, an outside package that no registry
 * serves: Emit only says whether the trail emits; nothing is drawn.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class Trail : MonoBehaviour
	{
		public bool Emit;
	}
}
