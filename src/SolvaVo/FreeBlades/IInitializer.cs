/*
 * Object lifecycle: preload, initialize, and destroy either locally or synchronized, plus Id, Lod
 * and DisplayCategory queries.
 */
namespace SolvaVo.FreeBlades
{
	public interface IInitializer
	{
		bool IsReleasedOnce { get; set; }
		void Preload();
		void Initialize();
		void DestroyGameObject(bool immediate);
		void SynchronizeDestroyGameObject(bool immediate);
		string Id();
		int Lod();
		string DisplayCategory();
	}
}
