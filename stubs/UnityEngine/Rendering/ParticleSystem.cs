// Stand-in of UnityEngine.ParticleSystem: no particles are made; the system knows whether it
// plays, and its main module's settings write back to it as in Unity.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] float m_SimulationSpeed = 1f;
		[SerializeField] Color m_StartColor = Color.white;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public MainModule main { get { return new MainModule(this); } }

		/// <summary>Plays or stops the child systems too, as Unity's withChildren default does.</summary>
		public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = true; }
		public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }

		public struct MainModule
		{
			ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public float simulationSpeed { get { return system.m_SimulationSpeed; } set { system.m_SimulationSpeed = value; } }
			public MinMaxGradient startColor { get { return system.m_StartColor; } set { system.m_StartColor = value.color; } }
		}

		public struct MinMaxGradient
		{
			public Color color { get; set; }

			public MinMaxGradient(Color color) { this.color = color; }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
	}
}
