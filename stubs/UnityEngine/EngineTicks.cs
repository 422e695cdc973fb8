// Stand-in for the per-frame part of Unity's engine that is not scripts: advances animation, animators, audio and
// particles, and sends OnBecameVisible/OnBecameInvisible as renderers enter or leave Camera.main's view.
namespace UnityEngine
{
	internal static class EngineTicks
	{
		internal static void Frame(float dt)
		{
			foreach (Animation a in Engine.ActiveComponents(typeof(Animation))) if (a.enabled) a.Tick(dt);
			foreach (Animator a in Engine.ActiveComponents(typeof(Animator))) if (a.enabled) a.Tick(dt);
			foreach (AudioSource s in Engine.ActiveComponents(typeof(AudioSource))) if (s.enabled) s.Tick(Time.unscaledDeltaTime);
			foreach (ParticleSystem p in Engine.ActiveComponents(typeof(ParticleSystem))) p.Tick(dt);

			Camera cam = Camera.main;
			Plane[] planes = cam != null ? GeometryUtility.CalculateFrustumPlanes(cam) : null;
			foreach (Renderer r in Engine.AllComponents<Renderer>())
			{
				bool visible = planes != null && r.enabled && r.gameObject.activeInHierarchy && GeometryUtility.TestPlanesAABB(planes, r.bounds);
				if (visible == r.seen) continue;
				r.seen = visible;
				r.gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
