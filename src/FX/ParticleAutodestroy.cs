/*
 * Pooled particle object that returns itself to the preload manager once its particle system's
 * main duration has passed. Initialize schedules the timed release, which detaches the object from
 * its parent and hands it to InitializerUtils. OnDestroy drops its reference from PreloadManager.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace FX
{
public class ParticleAutodestroy : MonoBehaviour,IInitializer
{
   public ParticleSystem part;

   void InvokedDestroy()
   {
      DestroyGameObject(false);
   }

   #region Initializer
   public void Preload()
   {
     
   }

   public virtual void DestroyGameObject(bool immediate)
   {
      SynchronizeDestroyGameObject(immediate);
   }

   public bool IsReleasedOnce { get; set; }

   public virtual void SynchronizeDestroyGameObject(bool immediate)
   {
      // Unity's overloaded equality makes this true once the component is destroyed, so a late
      // call does nothing.
      if (this == null)
      {
         return;
      }
      CancelInvoke();
      if (gameObject == null)
      {
         return;
      }
      gameObject.transform.SetParent(null);
      InitializerUtils.PreloadManagerRelease(this, gameObject, immediate);
   }

   public void Initialize()
   {
      CancelInvoke();
      Invoke("InvokedDestroy", part.main.duration);
   }
   
   private void OnDestroy()
   {
      PreloadManager.DestroyReference(gameObject);
   }
   
   public virtual string Id()
   {
      return "";
   }

   public virtual int Lod()
   {
      return 0;
   }

   public virtual string DisplayCategory()
   {
      return "";
   }

   #endregion
}
}
