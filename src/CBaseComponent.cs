/*
 * Provides a MonoBehaviour base class that caches lookups of sibling components in private fields,
 * runs an optional timed update loop, and answers layer and parent-hierarchy queries. Each
 * accessor property looks up its component on first use, or again whenever the cached reference
 * tests false under Unity's bool conversion, and returns null if anything throws. Subclasses start
 * coUpdate with StartCoroutine and override vSlowUpdate to do work a set number of times per
 * second instead of every frame.
 */
using UnityEngine;
using System.Collections;

public abstract class CBaseComponent : MonoBehaviour
{
	/// <summary>
	/// These fields are filled lazily by the matching properties below. Unity treats a destroyed
	/// component as false, so a destroyed cache entry is looked up again.
	/// </summary>
	private Transform			m_Transform;
	private Rigidbody			m_rigidbody;
	private Camera				m_camera;
	private Light				m_light;
	private Animation			m_animation;
	private Renderer			m_renderer;
	private AudioSource			m_audio;
	private NetworkView			m_networkview;
	private Collider			m_collider;
	private GameObject			m_gameobject;

	public Transform _transform
	{
		get
		{
			try
			{
				if (!m_Transform)
				{
					m_Transform = GetComponent<Transform>();
				}
				return m_Transform;
			}
			catch
			{
				return null;
			}
		}
	}

	public Rigidbody _rigidbody
	{
		get
		{
			try
			{
				if (!m_rigidbody)
				{
					m_rigidbody = GetComponent<Rigidbody>();
				}
				// Unlike most accessors, this one adds a Rigidbody when none exists, so reading
				// the property can give the object physics.
				if(!m_rigidbody)
				{
					m_rigidbody = _gameobject.AddComponent<Rigidbody>();
				}
				return m_rigidbody;
			}
			catch
			{
				return null;
			}
		}
	}

	public Camera _camera
	{
		get
		{
			try
			{
				if (!m_camera)
				{
					m_camera = GetComponent<Camera>();
				}
				return m_camera;
			}
			catch
			{
				return null;
			}
		}
	}

	public Light _light
	{
		get
		{
			try
			{
				if (!m_light)
				{
					m_light = GetComponent<Light>();
				}
				return m_light;
			}
			catch
			{
				return null;
			}
		}
	}
	
	public Animation _animation
	{
		get
		{
			try
			{
				if (!m_animation)
				{
					m_animation = GetComponent<Animation>();
				}
				return m_animation;
			}
			catch
			{
				return null;
			}
		}
	}
	
	public Renderer _renderer
	{
		get
		{
			try
			{
				if (!m_renderer)
				{
					m_renderer = GetComponent<Renderer>();
				}
				return m_renderer;
			}
			catch
			{
				return null;
			}
		}
	}
	
	public AudioSource _audio
	{
		get
		{
			try
			{
				if (!m_audio)
				{
					m_audio = GetComponent<AudioSource>();
				}
				// A missing AudioSource is also created here instead of being returned as null.
				if(!m_audio)
				{
					m_audio = _gameobject.AddComponent<AudioSource>();
				}
				return m_audio;
			}
			catch
			{
				return null;
			}
		}
	}
	
	public NetworkView _networkview
	{
		get
		{
			try
			{
				if (!m_networkview)
				{
					m_networkview = GetComponent<NetworkView>();
				}
				return m_networkview;
			}
			catch
			{
				return null;
			}
		}
	}
	
	public Collider _collider
	{
		get
		{
			try
			{
				if (!m_collider)
				{
					m_collider = GetComponent<Collider>();
				}
				return m_collider;
			}
			catch
			{
				return null;
			}
		}
	}
	
	public GameObject _gameobject
	{
		get
		{
			try
			{
				if (!m_gameobject)
				{
					m_gameobject = gameObject;
				}
				return m_gameobject;
			}
			catch
			{
				return null;
			}
		}
	}
	
	/// <summary>
	/// A frequency of 2 gives a 0.5 second delay, and frequencies below 0.01 are clamped, which
	/// caps the delay at 100 seconds. vSlowUpdate runs once before the first wait, and the loop
	/// ends only when the coroutine is stopped or its GameObject is deactivated or destroyed.
	/// </summary>
	protected IEnumerator coUpdate(float p_rFrequency)
	{
		//Prevent negative/zero wait time;
		float t_rDelay = 1.0f/Mathf.Max(p_rFrequency,0.01f);
		while(true)
		{
			vSlowUpdate();
			yield return new WaitForSeconds(t_rDelay);
		}
	}
	
	protected virtual void vSlowUpdate()
	{
	}
	
	public virtual void vEditorInitialize()
	{
	}

	/// <summary>
	/// An object on layer 3 tests bit 1&lt;&lt;3 = 8, so a mask value of 9 matches and a mask value
	/// of 6 does not.
	/// </summary>
	public bool InLayerMask(LayerMask p_Mask)
	{
		//If any of the bits match, we get a nonzero result;
		return (p_Mask.value & (1 << _gameobject.layer)) != 0;
	}
	
	//Searches recursively up toward the root and returns the first found component of the requested type;
	public T GetComponentInParents<T>() where T : Component
	{
		// The search starts at the parent, so a component on this object itself is never returned.
		Transform t_current = _transform.parent;
		while(t_current != null)
		{
			T t_component = t_current.GetComponent<T>();
			if(t_component)
			{
				return t_component;
			}
			t_current = t_current.parent;
		}
		return null;
	}
	
	//Searches recursively up toward the root and returns all found components of the requested type;
	public T[] GetComponentsInParents<T>() where T : Component
	{
		System.Collections.Generic.List<T> t_lstFoundComponents = new System.Collections.Generic.List<T>();
		Transform t_current = _transform.parent;
		while(t_current != null)
		{
			T t_component = t_current.GetComponent<T>();
			if(t_component)
			{
				t_lstFoundComponents.Add(t_component);
			}
			t_current = t_current.parent;
		}
		return t_lstFoundComponents.ToArray();
	}
}
