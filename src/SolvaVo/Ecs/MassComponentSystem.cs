namespace SolvaVo.Ecs
{
	/// <summary>
	/// A game system that MassGameSystems drives on the frame, physics and late-frame ticks.
	/// </summary>
	public abstract class MassComponentSystem
	{
		public virtual void OnAwake()
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnFixedUpdate()
		{
		}

		public virtual void OnLateUpdate()
		{
		}
	}
}
