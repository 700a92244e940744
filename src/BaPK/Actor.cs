using System.Collections.Generic;
using UnityEngine;

namespace BaPK
{
    /// <summary>
    /// Advances its actions by the frame's time each frame and drops each one once it has finished.
    /// </summary>
    public class Actor : MonoBehaviour
    {
        private List<BAction> actions = new List<BAction>();

        public void addAction(BAction action)
        {
            action.actor = this;
            actions.Add(action);
        }

        void Update()
        {
            foreach (BAction action in actions.ToArray())
            {
                if (action.act(Time.deltaTime))
                {
                    actions.Remove(action);
                }
            }
        }
    }
}
