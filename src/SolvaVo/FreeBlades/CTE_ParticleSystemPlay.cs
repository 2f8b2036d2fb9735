/*
 * Plays the particle system, optionally with its children, when the event starts; a skip leaves it
 * paused.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_ParticleSystemPlay : CTE_ParticleSystemAction
	{
		private bool withChildren;

		public CTE_ParticleSystemPlay(bool withChildren)
		{
			this.withChildren = withChildren;
		}

		public override string Info()
		{
			return "CTE_ParticleSystemPlay withChildren: " + withChildren;
		}

		protected override void ParticleSystemStartEvent()
		{
			particleSystem.Play(withChildren);
		}

		protected override void ParticleSystemSkipEvent(bool IsRunning)
		{
			if (IsRunning)
			{
				particleSystem.Pause();
			}
			else
			{
				// Play followed by Pause leaves a never-started system paused, the same as in the
				// running case.
				particleSystem.Play(withChildren);
				particleSystem.Pause();
			}
		}
	}
}
