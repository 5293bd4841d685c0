using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps flat shadow objects under their targets every frame, growing them in and animating them away.
/// </summary>
public class ShadowManager : SingleBehaviour<ShadowManager>
{
	public Material shadowColorOnlyMaterial;

	private List<Shadow> _shadows = new List<Shadow>();

	public static Shadow DoShadowFor(GameObject target, Vector3 scale, int layer)
	{
		Shadow shadow = new Shadow(target, scale, layer);
		Instance._shadows.Add(shadow);

		return shadow;
	}

	void LateUpdate()
	{
		// Walks backwards because a shadow that finished its destroy animation is removed.
		for (int i = _shadows.Count - 1; i > -1; i--)
		{
			if (!_shadows[i].Follow())
			{
				_shadows.RemoveAt(i);
			}
		}
	}

	public class Shadow
	{
		public GameObject gameObject;
		public bool setShadowScale;

		private Transform _target;
		private Vector3 _scale;
		private Vector3 _offset;
		private bool _followRotation;
		private MeshFilter _meshFilter;
		private MeshRenderer _renderer;

		private float _appearT = 1f;
		private float _appearSpeed = 4f;
		private bool _isDestroying;
		private float _destroyT;
		private Vector3 _destroyStartScale;
		private Vector3 _destroyTargetScale;
		private float _destroySpeed;
		private float _destroyScaleSpeed;

		public Shadow(GameObject target, Vector3 scale, int layer)
		{
			_target = target.transform;
			_scale = scale;

			gameObject = new GameObject(target.name + " Shadow");
			gameObject.layer = layer;
			_meshFilter = gameObject.AddComponent<MeshFilter>();
			_renderer = gameObject.AddComponent<MeshRenderer>();

			Follow();
		}

		public void SetMesh(Mesh mesh)
		{
			_meshFilter.sharedMesh = mesh;
		}

		public void SetMaterial(Material material)
		{
			// A copy of its own, so the stencil setting stays with this shadow.
			_renderer.sharedMaterial = new Material(material);
		}

		public void EnableStencil(bool enable)
		{
			_renderer.sharedMaterial.SetFloat("_Stencil", enable ? 1f : 0f);
		}

		public void SetShadowOffset(Vector3 offset)
		{
			_offset = offset;
		}

		public void FollowRotation()
		{
			_followRotation = true;
		}

		public void AnimateShadowAppear()
		{
			_appearT = 0f;
		}

		public void DestroyWithAnimation(Vector3 targetScale, float speed, float scaleSpeed)
		{
			_isDestroying = true;
			_destroyT = 0f;
			_destroyStartScale = gameObject.transform.localScale;
			_destroyTargetScale = targetScale;
			_destroySpeed = speed;
			_destroyScaleSpeed = scaleSpeed;
		}

		// Places the shadow under its target; false once it has been destroyed.
		public bool Follow()
		{
			Transform shadowTransform = gameObject.transform;
			shadowTransform.position = _target.position + _offset;
			shadowTransform.rotation = _followRotation ? _target.rotation : Quaternion.identity;

			if (_isDestroying)
			{
				// Reaches the target scale once _destroyT * scaleSpeed passes 1, and is destroyed when _destroyT does.
				_destroyT += Time.deltaTime * _destroySpeed;
				shadowTransform.localScale = Vector3.Lerp(_destroyStartScale, _destroyTargetScale, _destroyT * _destroyScaleSpeed);

				if (_destroyT >= 1f)
				{
					Destroy(gameObject);
					return false;
				}

				return true;
			}

			_appearT = Mathf.Clamp01(_appearT + Time.deltaTime * _appearSpeed);
			shadowTransform.localScale = (setShadowScale ? Vector3.Scale(_target.lossyScale, _scale) : _scale) * _appearT;

			return true;
		}
	}
}
