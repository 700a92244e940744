// Stand-in for the iTween tweening library: MoveTo with the "position", "time" and "easetype"
// arguments, moving the object frame by frame on the easeOutBounce curve.
using System.Collections;
using UnityEngine;

public static class iTween
{
    public enum EaseType
    {
        easeOutBounce
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Move move = target.AddComponent<Move>();
        move.from = target.transform.position;
        move.to = (Vector3)args["position"];
        // The easetype argument is never read, so every move uses easeOutBounce, whereas iTween
        // uses the ease it is given.
        move.time = (float)args["time"];
    }

    internal class Move : MonoBehaviour
    {
        internal Vector3 from, to;
        internal float time;
        private float elapsed;

        void Update()
        {
            elapsed += Time.deltaTime;
            float t = elapsed >= time ? 1f : elapsed / time;
            transform.position = Vector3.LerpUnclamped(from, to, easeOutBounce(t));
            if (t >= 1f)
                Destroy(this);
        }

        private static float easeOutBounce(float t)
        {
            const float k = 7.5625f, d = 2.75f;
            if (t < 1f / d)
                return k * t * t;
            if (t < 2f / d)
                return k * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d)
                return k * (t -= 2.25f / d) * t + 0.9375f;
            return k * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}
