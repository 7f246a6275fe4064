// Stand-in of the Final IK asset (RootMotion): its singleton base and the full-body IK weights the game's scripts set; nothing is solved.
using UnityEngine;

namespace RootMotion
{
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		static T current;
		public static T instance { get { return current != null ? current : (current = FindObjectOfType<T>()); } }
		protected virtual void Awake() { current = (T)this; }
	}
}

namespace RootMotion.FinalIK
{
	public class FullBodyBipedIK : MonoBehaviour
	{
		IKSolverFullBodyBiped current;
		// A clone made by Instantiate gets its own copy of the solver on first use.
		public IKSolverFullBodyBiped solver
		{
			get { return current != null && ReferenceEquals(current.owner, this) ? current : (current = new IKSolverFullBodyBiped(this, current)); }
		}
	}

	public class IKSolverFullBodyBiped
	{
		internal readonly FullBodyBipedIK owner;
		float weight = 1f;
		internal IKSolverFullBodyBiped(FullBodyBipedIK owner, IKSolverFullBodyBiped copyOf)
		{
			this.owner = owner;
			if (copyOf == null) return;
			weight = copyOf.weight;
			rightHandEffector.positionWeight = copyOf.rightHandEffector.positionWeight;
		}
		public float IKPositionWeight { get { return weight; } set { weight = Mathf.Clamp01(value); } }
		public IKEffector rightHandEffector { get; } = new IKEffector();
	}

	public class IKEffector
	{
		float weight;
		public float positionWeight { get { return weight; } set { weight = Mathf.Clamp01(value); } }
	}
}
