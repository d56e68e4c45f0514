// Stand-in for the Unity engine: Animator. It keeps its parameters and the state played; there is no
// state machine, so a trigger stays set until reset.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>The state last played (Play), or null.</summary>
        public string playingState { get; private set; }

        public float speed { get; set; } = 1f;

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && (bool)value;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) ? (float)value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public void Play(string stateName)
        {
            playingState = stateName;
        }

        /// <summary>Back to the defaults: no parameter set, no state played.</summary>
        public void Rebind()
        {
            parameters.Clear();
            playingState = null;
        }
    }
}
