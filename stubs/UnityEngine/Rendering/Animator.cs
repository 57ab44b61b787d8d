// Stand-in of Unity's Animator (with AnimatorStateInfo, AvatarIKGoal, HumanBodyBones) and the
// legacy Animation. Nothing animates: the Animator keeps its parameters so that they read back,
// is never in a named state, and its IK settings take no effect.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }
	public enum HumanBodyBones { Head = 10 }

	public struct AnimatorStateInfo
	{
		/// <summary>No controller plays here, so the current state has no name.</summary>
		public bool IsName(string name) { return false; }
	}

	public class Animator : Behaviour
	{
		[SerializeField] bool m_ApplyRootMotion;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, int> ints = new Dictionary<string, int>();

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
		/// <summary>No animation moves the root: it stays where the transform is.</summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion rootRotation { get { return transform.rotation; } }

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }

		/// <summary>Moves the parameter toward the value, reaching it over about dampTime.</summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float current = GetFloat(name);
			floats[name] = dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		/// <summary>The skeleton is not known: a bone is the child of its name, made blank when missing.</summary>
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			string bone = humanBoneId.ToString();
			return transform.Find(bone) ?? Engine.Placeholder(bone, transform, true, gameObject.asset).transform;
		}

		// Layers and IK only change the pose, which is not computed here.
		public void SetLayerWeight(int layerIndex, float weight) { }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
	}

	public class Animation : Behaviour
	{
		/// <summary>A blank Animation has no default clip, so, as in Unity, nothing plays.</summary>
		public bool Play() { return false; }
	}
}
