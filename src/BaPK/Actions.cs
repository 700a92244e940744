/*
 * Time-based animations stepped by an Actor: act gets the frame's time and returns true when done.
 * TemporalAction reads its start value on its first step through begin, turns elapsed time into a
 * fraction from 0 to 1, optionally reshapes it with an Interpolation, and writes the blend through
 * update. ActionSequence passes its own actor to each child just before stepping it, so a sequence
 * needs only to be added to an Actor, and ActionRunnable lets a sequence end in a call.
 */
using UnityEngine;

namespace BaPK
{
    public abstract class BAction
    {
        /// <summary>
        /// Must be set before the first act, since begin reads the object from it; Actor.addAction
        /// and ActionSequence set it.
        /// </summary>
        public Actor actor;

        /// <summary>
        /// Advances the action by delta seconds; true once it has finished.
        /// </summary>
        public abstract bool act(float delta);
    }

    /// <summary>
    /// Goes from the value at its first step to its target over duration seconds, along the
    /// interpolation's curve (straight when there is none).
    /// </summary>
    public abstract class TemporalAction : BAction
    {
        private float duration;
        private Interpolation interpolation;
        private float time;
        private bool began;

        protected TemporalAction(float duration, Interpolation interpolation)
        {
            this.duration = duration;
            this.interpolation = interpolation;
        }

        public override bool act(float delta)
        {
            // The start value is taken at the first step, not at construction, so a later step of
            // a sequence starts from where the earlier ones left the object.
            if (!began)
            {
                began = true;
                begin();
            }
            time += delta;
            // With duration 0.2 and 0.05 s frames, percent runs 0.25, 0.5, 0.75, then 1 on the
            // fourth step; a duration of 0 gives 1 at once with no division.
            float percent = time >= duration ? 1f : time / duration;
            update(interpolation == null ? percent : interpolation.apply(percent));
            // Finishing follows the raw time fraction, not the curved value, and the last update
            // uses the curve's value for 1.
            return percent >= 1f;
        }

        protected abstract void begin();
        protected abstract void update(float percent);
    }

    /// <summary>
    /// Runs its actions one after another.
    /// </summary>
    public class ActionSequence : BAction
    {
        private BAction[] actions;
        private int index;

        public ActionSequence(params BAction[] actions)
        {
            this.actions = actions;
        }

        public override bool act(float delta)
        {
            // Only the current child is stepped each call; when it finishes, the next one starts
            // on the following call, so a runnable placed after a move runs one frame after the
            // move ends. An empty sequence finishes on its first call.
            if (index < actions.Length)
            {
                actions[index].actor = actor;
                if (actions[index].act(delta))
                {
                    index++;
                }
            }
            return index >= actions.Length;
        }
    }

    public class ActionColorTo : TemporalAction
    {
        private Color start, end;
        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// A null interpolation makes the colour change linear.
        /// </summary>
        public ActionColorTo(float r, float g, float b, float a, float duration) : base(duration, null)
        {
            end = new Color(r, g, b, a);
        }

        protected override void begin()
        {
            spriteRenderer = actor.GetComponent<SpriteRenderer>();
            start = spriteRenderer.color;
        }

        protected override void update(float percent)
        {
            spriteRenderer.color = Color.LerpUnclamped(start, end, percent);
        }
    }

    /// <summary>
    /// Takes a vector of the object (its x and y; z stays) to the target.
    /// </summary>
    public abstract class VectorAction : TemporalAction
    {
        private Vector3 start, end;

        protected VectorAction(float x, float y, float duration, Interpolation interpolation) : base(duration, interpolation)
        {
            end = new Vector3(x, y, 0);
        }

        protected abstract Vector3 value { get; set; }

        protected override void begin()
        {
            start = value;
            // The end keeps the start's z, so only x and y change.
            end.z = start.z;
        }

        protected override void update(float percent)
        {
            value = Vector3.LerpUnclamped(start, end, percent);
        }
    }

    public class ActionMoveTo : VectorAction
    {
        public ActionMoveTo(float x, float y, float duration, Interpolation interpolation) : base(x, y, duration, interpolation)
        {
        }

        protected override Vector3 value
        {
            get { return actor.transform.position; }
            set { actor.transform.position = value; }
        }
    }

    /// <summary>
    /// Turns the object in the screen's plane to the given angle in degrees.
    /// </summary>
    public class ActionRotateTo : TemporalAction
    {
        private float start, end;

        public ActionRotateTo(float degrees, float duration, Interpolation interpolation) : base(duration, interpolation)
        {
            end = degrees;
        }

        protected override void begin()
        {
            start = actor.transform.eulerAngles.z;
        }

        protected override void update(float percent)
        {
            actor.transform.eulerAngles = new Vector3(0, 0, Mathf.LerpUnclamped(start, end, percent));
        }
    }

    public class ActionScaleTo : VectorAction
    {
        public ActionScaleTo(float x, float y, float duration, Interpolation interpolation) : base(x, y, duration, interpolation)
        {
        }

        protected override Vector3 value
        {
            get { return actor.transform.localScale; }
            set { actor.transform.localScale = value; }
        }
    }

    /// <summary>
    /// Runs its delegate once and finishes.
    /// </summary>
    public class ActionRunnable : BAction
    {
        private System.Action runnable;

        public ActionRunnable(System.Action runnable)
        {
            this.runnable = runnable;
        }

        public override bool act(float delta)
        {
            runnable();
            return true;
        }
    }
}
