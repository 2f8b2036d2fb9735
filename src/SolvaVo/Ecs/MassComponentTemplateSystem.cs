using System.Collections.Generic;

namespace SolvaVo.Ecs
{
	/// <summary>
	/// A system over registered elements of type T. While lockUpdateElements is set (the system is
	/// walking its sets) registrations are queued in call order and applied by UpdateElements.
	/// </summary>
	public abstract class MassComponentTemplateSystem<T> : MassComponentSystem
	{
		protected bool updateElements;
		protected bool lockUpdateElements;
		private readonly List<KeyValuePair<T, bool>> pendingElements = new List<KeyValuePair<T, bool>>();

		protected abstract void AddElement(T element);
		protected abstract void RemoveElement(T element);

		protected void _Register(T element)
		{
			Change(element, true);
		}

		protected void _Unregister(T element)
		{
			Change(element, false);
		}

		private void Change(T element, bool add)
		{
			if (lockUpdateElements)
			{
				pendingElements.Add(new KeyValuePair<T, bool>(element, add));
				updateElements = true;
			}
			else if (add)
			{
				AddElement(element);
			}
			else
			{
				RemoveElement(element);
			}
		}

		protected void UpdateElements()
		{
			for (int i = 0; i < pendingElements.Count; i++)
			{
				if (pendingElements[i].Value)
				{
					AddElement(pendingElements[i].Key);
				}
				else
				{
					RemoveElement(pendingElements[i].Key);
				}
			}
			pendingElements.Clear();
		}

		public override void OnDestroy()
		{
			pendingElements.Clear();
			updateElements = false;
			lockUpdateElements = false;
		}
	}
}
