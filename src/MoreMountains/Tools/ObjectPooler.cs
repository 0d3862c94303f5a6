using UnityEngine;

namespace MoreMountains.Tools
{	
	/// <summary>
	/// Add this class to a gameobject to turn it into an object pooler, capable of holding instances of objects to reuse over and over
	/// </summary>
	public class ObjectPooler : MonoBehaviour {
		
		/// this static var only exists so other classes can reference objectPooler and access it
		public static ObjectPooler Instance;
		
		/// <summary>
		/// Unity Awake method, used to instanciate our object pool
		/// </summary>		
		protected virtual void Awake()
		{
			// The last pooler to wake owns Instance; subclasses register by calling base.Awake.
			Instance = this;
		}

		/// <summary>
		/// Unity Start method, at runtime this will fill the object pool automatically
		/// </summary>		
		protected virtual void Start()
		{
			// Start runs after every Awake, so pools a subclass builds in Awake already exist
			// here.
			FillObjectPool();
		}		
		
		/// <summary>
		/// Override this method to provide a fill routine for your pool
		/// </summary>
		protected virtual void FillObjectPool()
		{            
		 
		}

		/// <summary>
		/// Returns a free object from the pool
		/// </summary>
		/// <returns>The pooled game object.</returns>
		public virtual GameObject GetPooledGameObject()
		{
			// The base returns null, so callers must handle a null result.
			return null;
		}

		/// <summary>
		/// Returns a free object of specified type from the pool 
		/// </summary>
		public virtual GameObject GetPooledGameObject(int type)
		{
			return null;
		}
	}
}
