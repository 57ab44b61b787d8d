// Stand-in for the DigitalRuby LightningBolt asset's component, written for this project: it
// keeps the bolt's start object and end position that the game sets; nothing is drawn.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
	public class LightningBoltScript : MonoBehaviour
	{
		public GameObject StartObject;
		public Vector3 EndPosition;
	}
}
