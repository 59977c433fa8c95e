/*
 * Gives a component subclass one shared instance. The getter first searches the scene. If none is
 * found, it creates a host object, adds the component and calls Init.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	static T m_Instance = null;

	public static T instance{
		get{
			if( m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if( m_Instance == null )
				{
					m_Instance = new GameObject("Singleton of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
					m_Instance.Init();
				}
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// A scene-placed instance claims the slot only if none has been resolved yet; later duplicates
	/// keep running but are never returned.
	/// </summary>
	void Awake()
	{
		if (m_Instance == null)
			m_Instance = this as T;
	}

	public virtual void Init () {}
	
	void OnApplicationQuit ()
	{
		m_Instance = null;
	}
}
