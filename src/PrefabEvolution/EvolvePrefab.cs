/*
 * Empty subclass of PEPrefabScript that is hidden from the Add Component menu.
 */
namespace PrefabEvolution
{
	using UnityEngine;

	[AddComponentMenu("")]
	public class EvolvePrefab : PEPrefabScript
	{
	}
}
