/*
 * An empty MonoBehaviour with no members; attaching it adds no behaviour.
 */
using UnityEngine;

namespace A
{
	public sealed class AndroidPluginHelper : MonoBehaviour
	{
	}
}
