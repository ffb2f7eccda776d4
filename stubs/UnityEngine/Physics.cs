// Stand-in for UnityEngine physics: LayerMask, RaycastHit, Physics queries against the scene's BoxColliders and the CharacterController.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Physics queries here see only enabled BoxColliders. Each is treated as a world-axis box placed
/// at transform position plus center, with rotation and scale ignored; Unity uses every collider
/// shape in its oriented, scaled form.
/// </summary>
public struct LayerMask
{
	public int value { get; set; }
	public static implicit operator int(LayerMask mask) => mask.value;
	public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	public static int NameToLayer(string layerName) => layerName switch
	{
		"Default" => 0, "TransparentFX" => 1, "Ignore Raycast" => 2, "Water" => 4, "UI" => 5, _ => -1
	};
}

public struct RaycastHit
{
	public Vector3 point { get; set; }
	public float distance { get; set; }
	public Collider collider { get; set; }
}

public static class Physics
{
	public const int AllLayers = -1, DefaultRaycastLayers = ~(1 << 2);

	// Enabled boxes on active objects in the mask, as world-space min and max corners (rotation ignored).
	static IEnumerable<(BoxCollider c, Vector3 lo, Vector3 hi)> Boxes(int mask) =>
		Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & mask) != 0).Select(c =>
		{
			var m = c.transform.position + c.center;
			var h = new Vector3(Mathf.Abs(c.size.x), Mathf.Abs(c.size.y), Mathf.Abs(c.size.z)) / 2;
			return (c, m - h, m + h);
		});

	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
	{
		hitInfo = default;
		var d = direction.normalized; var found = false;
		if (d.sqrMagnitude == 0) return false;
		foreach (var (c, lo, hi) in Boxes(layerMask))
		{
			float t0 = 0, t1 = maxDistance;
			for (var i = 0; i < 3; i++)
				if (Mathf.Abs(d[i]) < 1e-8f) { if (origin[i] < lo[i] || origin[i] > hi[i]) t1 = -1; }
				else
				{
					float a = (lo[i] - origin[i]) / d[i], b = (hi[i] - origin[i]) / d[i];
					t0 = Mathf.Max(t0, Mathf.Min(a, b)); t1 = Mathf.Min(t1, Mathf.Max(a, b));
				}
			if (t0 <= t1 && (!found || t0 < hitInfo.distance)) { found = true; hitInfo = new RaycastHit { point = origin + d * t0, distance = t0, collider = c }; }
		}
		return found;
	}

	public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
		Boxes(layerMask).Where(b =>
		{
			var q = new Vector3(Mathf.Clamp(position.x, b.lo.x, b.hi.x), Mathf.Clamp(position.y, b.lo.y, b.hi.y), Mathf.Clamp(position.z, b.lo.z, b.hi.z));
			return (q - position).sqrMagnitude <= radius * radius;
		}).Select(b => (Collider)b.c).ToArray();
}

// Moves its transform along the motion and stops short of the first box collider in the way.
public class CharacterController : Collider
{
	const float SkinWidth = 0.08f;

	/// <summary>
	/// Stops along one ray from the transform's position and returns nothing. Unity's
	/// CharacterController sweeps its capsule, slides along surfaces and returns CollisionFlags.
	/// </summary>
	public void Move(Vector3 motion)
	{
		var distance = motion.magnitude;
		if (Physics.Raycast(transform.position, motion, out var hit, distance + SkinWidth)) distance = Mathf.Max(0, hit.distance - SkinWidth);
		transform.position += motion.normalized * distance;
	}
}
