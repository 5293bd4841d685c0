// Stand-in for the Unity engine's colliders, meshes, renderers and materials: it draws nothing. Only the members the game calls.
namespace UnityEngine
{
	public class Collider : Component
	{
		internal virtual Bounds localBounds => default;

		// Casts against the collider's box in its own space, so the box turns and scales with the transform.
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			Bounds box = localBounds;
			Vector3 origin = transform.InverseTransformPoint(ray.origin) - box.center;
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - transform.InverseTransformPoint(ray.origin);
			float near = 0f, far = maxDistance;

			for (int i = 0; i < 3; i++)
			{
				if (MathF.Abs(direction[i]) < 1e-9f)
				{
					if (MathF.Abs(origin[i]) > box.extents[i])
					{
						return false;
					}
					continue;
				}

				float t1 = (-box.extents[i] - origin[i]) / direction[i], t2 = (box.extents[i] - origin[i]) / direction[i];
				near = MathF.Max(near, MathF.Min(t1, t2));
				far = MathF.Min(far, MathF.Max(t1, t2));

				if (near > far)
				{
					return false;
				}
			}

			hit.distance = near;
			hit.point = ray.origin + ray.direction * near;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		internal override Bounds localBounds => new Bounds(center, size);
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;

		// The world box of the mesh beside it, turned boxes left aside.
		public Bounds bounds
		{
			get
			{
				Bounds local = gameObject.GetComponent<MeshFilter>()?.sharedMesh?.bounds ?? default;
				return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(transform.lossyScale, local.extents) * 2f);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
		}

		// Nothing is drawn, so no shader reads the value.
		public void SetFloat(string property, float value)
		{
		}
	}
}
